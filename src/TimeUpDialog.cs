/*
 * Builds the time-up result. A score above recordScore is first stored as the stage record and
 * written to the save file. Then the background, rank stars, score and record numbers, a record
 * effect (on a new record only) and two transparent buttons are laid out. RetryButton and
 * TopButton get no action here, so the owner attaches them. Show and hide effects are off, so the
 * dialog appears and goes at once.
 */
using Sce.PlayStation.Core.Imaging;
using Sce.PlayStation.HighLevel.UI;

namespace Torrifen
{
	// 時間終了時の結果表示(スコア・ランク・ハイスコア)
	public class TimeUpDialog : Dialog
	{
		private const float buttonWidth = 260.0f;
		private const float buttonHeight = 100.0f;

		private ImageBox backgroundImage;		// 背景(ボタンの絵も含む)
		private RankStar rankStar;				// ランクの星
		private DrawNumber scoreNumber;			// スコア
		private DrawNumber recordNumber;		// ハイスコア
		private RecordEffect recordEffect;		// ハイスコア更新の演出

		public Button RetryButton { get; private set; }
		public Button TopButton { get; private set; }

		public TimeUpDialog(int stageNumber, float renderScaleInit, int score, int recordScore, ImageAssetManager imageAssetManager)
		{
			BackgroundStyle = DialogBackgroundStyle.Custom;
			CustomBackgroundColor = Util.color(32,32,32,128);
			HideOnTouchOutside = false;
			ShowEffect = null;
			HideEffect = null;

			// ハイスコア更新なら保存する
			bool isNewRecord = score > recordScore;
			// Only a strictly higher score counts; a tie saves nothing and shows no effect.
			if (isNewRecord)
			{
				OptionManager.SetStageScore(stageNumber, score);
				new UserBasicInfo().save();
				// recordScore is replaced so that the record number below shows the new best.
				recordScore = score;
			}

			backgroundImage = new ImageBox();
			backgroundImage.Image = new ImageAsset(Util.name("/Application/assets/game_end_bg.png"));
			backgroundImage.ImageScaleType = ImageScaleType.AspectInside;
			// Positions are design coordinates times Util.renderScale plus Util's offset: x 640 at
			// renderScale 0.75 with offset 0 lands at 480.
			backgroundImage.SetPosition(Util.offsetX+0, Util.offsetY+0);
			backgroundImage.SetSize(Util.baseWidth * Util.renderScale, Util.baseHeight * Util.renderScale);
			AddChildLast(backgroundImage);

			rankStar = new RankStar(400 * Util.renderScale);
			rankStar.starImageOn = new ImageAsset(Util.name("/Application/assets/game_end_star_on.png"));
			rankStar.starImageOff = new ImageAsset(Util.name("/Application/assets/game_end_star_off.png"));
			rankStar.SetPosition(Util.offsetX+(440 * Util.renderScale), Util.offsetY+(170 * Util.renderScale));
			rankStar.SetRankNumber(stageNumber, score);
			AddChildLast(rankStar);

			scoreNumber = new DrawNumber(new Image("/Application/assets/game_score_number.png"));
			scoreNumber.Number = score;
			// The digit size follows renderScaleInit, while positions follow Util.renderScale.
			scoreNumber.Scale = 1.0f * renderScaleInit;
			scoreNumber.SetPosition(Util.offsetX+(640 * Util.renderScale), Util.offsetY+(330 * Util.renderScale));
			// Centre alignment centres both numbers on design x 640.
			scoreNumber.ImageAlignment = ImageAlignment.Center;
			AddChildLast(scoreNumber);

			recordNumber = new DrawNumber(new Image("/Application/assets/game_record_number.png"));
			recordNumber.Number = recordScore;
			recordNumber.Scale = 0.6f * renderScaleInit;
			recordNumber.SetPosition(Util.offsetX+(640 * Util.renderScale), Util.offsetY+(440 * Util.renderScale));
			recordNumber.ImageAlignment = ImageAlignment.Center;
			AddChildLast(recordNumber);

			if (isNewRecord)
			{
				recordEffect = new RecordEffect(imageAssetManager);
				recordEffect.SetPosition(Util.offsetX, Util.offsetY);
				AddChildLast(recordEffect);
			}

			RetryButton = CreateButton("RetryButton", 360);
			// Both buttons are 260x100 at design y 540: Retry spans x 360 to 620, and Top spans
			// 660 to 920.
			TopButton = CreateButton("TopButton", 660);
		}

		// 背景に描かれたボタンの上に透明なボタンを置く
		private Button CreateButton(string name, float x)
		{
			var button = new Button();
			button.Name = name;
			button.Text = "";
			button.Style = ButtonStyle.Custom;
			button.CustomImage = new CustomButtonImageSettings();
			button.SetPosition(Util.offsetX+(x * Util.renderScale), Util.offsetY+(540 * Util.renderScale));
			button.SetSize(buttonWidth * Util.renderScale, buttonHeight * Util.renderScale);
			button.Anchors = Anchors.None;
			AddChildLast(button);
			return button;
		}

		protected override void DisposeSelf()
		{
			base.DisposeSelf();
			// Only the background's ImageAsset is taken out of the cache and freed here.
			backgroundImage.Image.UnloadFromCache();
			backgroundImage.Image.Dispose();
		}
	}
}
