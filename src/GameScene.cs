/*
 * Runs one play session of a stage in which the player drags items from a preview frame and drops
 * them into a physics stage before a time limit runs out. Loading is spread over several OnUpdate
 * calls. The first call creates the asset manager, and Ready is then polled on later frames. Once
 * assets are ready, the background and HUD are built on one frame and the stage and item previews
 * on a later one. After that the loading image fades out and a ready dialog is shown. Hiding the
 * dialog starts the stopwatch and sets isPlaying, which lets each frame count down the time,
 * shrink the view after drops, and step the stage. At time up, a dialog offers a retry, which
 * rebuilds the stage through ResetGame, or a return to the select scene. renderScale is shared by
 * the background transform, the stage calls and the screen-to-stage conversion in the drag
 * handlers.
 */
using System;
using System.Diagnostics;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Imaging;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.Core.Environment;

using Sce.PlayStation.HighLevel.UI;

namespace Torrifen
{
	public class GameScene : Scene
	{
		#region 画面表示
		#region Field
		/// <summary>
		/// Number of shrink steps allowed. renderScalePart is the gap between the start scale and
		/// the smallest background-covering scale, divided by this count, so five steps reach that
		/// smallest scale.
		/// </summary>
		const int scaleCountMax = 5;			// バーの大きさを変更できる上限

		ImageBox backgroundImage;				// 背景表示
		ImageBox backgroundLeftImage;			// 背景カーテン左表示
		ImageBox backgroundRightImage;			// 背景カーテン右表示

		ImageBox itemFrame;						// 落ちるアイテムの枠
		ImageBox[] dropItems;					// 落ちるアイテムの画像

		ImageBox timeName;						// 残り時間の表示
		DrawNumber timeLabel;					// 残り時間のスコア表示
		ImageBox scoreName;						// スコアの表示
		/// <summary>
		/// Digit widgets for the score: index 0 holds the ones digit, 1 the tens and 2 the
		/// hundreds.
		/// </summary>
		DrawNumber[] scoreLabel = new DrawNumber[3];	// スコアの表示
		ImageBox recordName;					// ハイスコアの表示
		DrawNumber recordLabel;					// ハイスコアの表示

		/// <summary>
		/// A value of -1 means no record is stored, and it is shown as 0.
		/// </summary>
		int recordScore;						// ハイスコア

		/// <summary>
		/// Reset and started when the ready dialog hides. Its elapsed time is the total play time
		/// used for the countdown and passed to AddItemBody.
		/// </summary>
		Stopwatch stopWatch = new Stopwatch();	// 1Frameの経過時間を計測する
		
		int click_index = -1;					// タッチを始めた瞬間タッチされているObjectのindexを格納する
		Vector2 click_pos = new Vector2(0 ,0);	// タッチを始めた座標
		Vector2 diff_pos = new Vector2(0 ,0);	// タッチし始めて移動した座標
		
		/// <summary>
		/// Index into dropItems of the item the player holds next. It is refreshed from
		/// currentStage.CurrentItem after each accepted drop.
		/// </summary>
		int currentItem;							// プレイヤーがドロップするアイテム
		Stage currentStage;							// 現在のステージ
		TimeUpDialog timeUpDialog;					// 終了ダイアログ

		int stageNumber;						// 選択しているステージナンバー
		int pattern;							// 選択しているパターンナンバー

		/// <summary>
		/// Set by each accepted drop and cleared only once a shrink is actually applied, so the
		/// shrink waits for the stage to report IsTrigger.
		/// </summary>
		bool variableScale = false;				// アイテムを落としたら画面を縮小する
		
		/// <summary>
		/// renderScaleInit keeps the starting scale from Util.renderScale. HUD layout uses it, and
		/// ResetGame restores renderScale from it.
		/// </summary>
		float renderScaleInit = 1.0f;			// 描画倍率の初期値
		float renderScale = 1.0f;				// 描画倍率
		float renderScalePart = 0.1f;			// 描画倍率の変更幅
		int scaleCount = 0;						// バーの大きさを変更できるかを設定する

		LoadingImage loading;					// Loading画面
		/// <summary>
		/// isLoading and isAppearedBackgroundWidget together select the loading phase that OnUpdate
		/// runs next.
		/// </summary>
		bool isLoading;							// Loadingの管理
		bool isAppearedBackgroundWidget;		// 背景の表示フラグ

		GameReadyDialog readyDialog;			// ゲームの準備表示

		/// <summary>
		/// Gates the per-frame game logic. It is true from the moment the ready dialog hides until
		/// TimeUp.
		/// </summary>
		bool isPlaying = false;					// ゲーム中のフラグ

		ImageAssetManager imageAssetManager = null;	// 画像の管理
		#endregion

		#region コンストラクタ
		// コンストラクタ
		public GameScene(int number, int p)
		{
			// Title also serves as the first argument to the ImageAssetManager constructor in
			// OnUpdate.
			Title = "GameScene" + number;
			stageNumber = number;
			pattern = p;
			recordScore = OptionManager.GetStageScore(stageNumber);

			isLoading = true;
			isAppearedBackgroundWidget = false;
		}
		#endregion

		/// <summary>
		/// Needs AppearBackgroundWidget to have run first, because setScore and timeLabel use
		/// widgets created there. Any stage number other than 2 to 5 falls back to Stage01.
		/// </summary>
		private void AppearWidget()
		{
			switch (stageNumber)
			{
				case 2:
					currentStage = new Stage02(this, renderScale, imageAssetManager, pattern);
					break;
				case 3:
					currentStage = new Stage03(this, renderScale, imageAssetManager, pattern);
					break;
				case 4:
					currentStage = new Stage04(this, renderScale, imageAssetManager, pattern);
					break;
				case 5:
					currentStage = new Stage05(this, renderScale, imageAssetManager, pattern);
					break;
				default:
					currentStage = new Stage01(this, renderScale, imageAssetManager, pattern);
					break;
			}

			AudioManager.SetBGM("/Application/assets/sound/game_stage_sound" + stageNumber + ".mp3");
			AudioManager.Play();

			// The stage's trigger setup is given the current scale. It is redone every time
			// renderScale changes.
			currentStage.SetupTrigger(renderScale);
			currentStage.SetDebugBuffer();

			// One preview box per stage item. All start hidden, and SetDropItem later makes only
			// the current one visible.
			dropItems = new ImageBox[currentStage.ItemNumber];
			for (var i = 0; i < currentStage.ItemNumber; i++)
			{
				dropItems[i] = new ImageBox();
				currentStage.FetchItemImage(dropItems[i], i);
				// Previews rest at the smaller "next" size. The drag handlers switch to the item
				// size and back.
				dropItems[i].SetSize(Util.nextWidth * Util.renderScale, Util.nextHeight * Util.renderScale);
				dropItems[i].PivotType = PivotType.MiddleCenter;
				dropItems[i].ImageScaleType = ImageScaleType.AspectInside;
				dropItems[i].Visible = false;

				DragGestureDetector itemDrag = new DragGestureDetector();
				itemDrag.Direction = DragDirection.All;
				itemDrag.DragStartDetected += ItemStartDragEventHandler;
				itemDrag.DragDetected += ItemDragEventHandler;
				itemDrag.DragEndDetected += ItemEndDragEventHandler;
				dropItems[i].AddGestureDetector(itemDrag);

				RootWidget.AddChildLast(dropItems[i]);
			}
			currentItem = currentStage.CurrentItem;

			setScore(currentStage.Score);
			// Milliseconds are rounded up to whole seconds, so 1500 shows as 2 and 60000 as 60.
			timeLabel.Number = (long)Math.Ceiling(currentStage.TimeLimit / 1000f);
		}

		private void AppearBackgroundWidget()
		{
			float screenWidth = UISystem.GraphicsContext.Screen.Width;
			float screenHeight = UISystem.GraphicsContext.Screen.Height;
			renderScale = Util.renderScale;
			renderScaleInit = renderScale;

			// Native size of the background art. The larger of the two ratios is the smallest
			// scale at which the art still covers the whole screen, and shrinking stops there. For
			// example, on a 960 by 544 screen wRate is about 0.360 and hRate about 0.363, so with
			// a start scale of 0.5 each step removes about 0.027.
			float backgroundImageWidth = 2666;
			float backgroundImageHeight = 1500;
			float wRate = screenWidth / backgroundImageWidth;
			float hRate = screenHeight / backgroundImageHeight;
			var maxRate = (wRate > hRate) ? wRate : hRate;
			renderScalePart = (renderScale - maxRate) / scaleCountMax;

			// 背景の表示 start
			backgroundImage = new ImageBox();
			backgroundImage.Image = imageAssetManager.FindImage("game_stage" + stageNumber + "_bg.png");
			backgroundImage.ImageScaleType = ImageScaleType.AspectInside;
			backgroundImage.PivotType = PivotType.BottomCenter;

			backgroundImage.SetPosition(screenWidth / 2f, screenHeight);
			backgroundImage.SetSize(backgroundImageWidth, backgroundImageHeight);

			// The same translate-times-scale product is rebuilt in OnUpdate and ResetGame whenever
			// renderScale changes, so the background follows the stage scale.
			var translate = Matrix4.Translation(new Vector3(screenWidth / 2f, screenHeight, 0.0f));
			var scale = Matrix4.Scale(new Vector3(renderScale, renderScale, 0.0f));
			backgroundImage.Transform3D = translate * scale;

			RootWidget.AddChildLast(backgroundImage);

			ImageAsset backgroundLeftSprite = imageAssetManager.FindImage("game_curtain01.png");
			backgroundLeftImage = new ImageBox();
			backgroundLeftImage.Image = backgroundLeftSprite;
			backgroundLeftImage.ImageScaleType = ImageScaleType.AspectInside;
			backgroundLeftImage.PivotType = PivotType.MiddleCenter;

			// Each curtain's centre is placed half its scaled size in from a top corner, pinning
			// the left one to the top-left and the right one to the top-right. They use
			// renderScaleInit, so they do not shrink.
			backgroundLeftImage.SetPosition(backgroundLeftSprite.Width / 2 * renderScaleInit, backgroundLeftSprite.Height / 2 * renderScaleInit);
			backgroundLeftImage.SetSize(backgroundLeftSprite.Width * renderScaleInit, backgroundLeftSprite.Height * renderScaleInit);
			RootWidget.AddChildLast(backgroundLeftImage);

			ImageAsset backgroundRight = imageAssetManager.FindImage("game_curtain02.png");
			backgroundRightImage = new ImageBox();
			backgroundRightImage.Image = backgroundRight;
			backgroundRightImage.ImageScaleType = ImageScaleType.AspectInside;
			backgroundRightImage.PivotType = PivotType.MiddleCenter;

			backgroundRightImage.SetPosition(screenWidth - backgroundRight.Width / 2 * renderScaleInit, backgroundRight.Height / 2 * renderScaleInit);
			backgroundRightImage.SetSize(backgroundRight.Width * renderScaleInit, backgroundRight.Height * renderScaleInit);
			RootWidget.AddChildLast(backgroundRightImage);
			// 背景の表示 end

			// ドロップするアイテムを表示する枠の表示 start
			ImageAsset itemFrame_tex = imageAssetManager.FindImage("game_frame.png");
			itemFrame = new ImageBox();
			itemFrame.Image = itemFrame_tex;
			itemFrame.ImageScaleType = ImageScaleType.AspectInside;
			itemFrame.PivotType = PivotType.MiddleCenter;

			// The item frame sits in the top-right corner, 20 scaled units below the top edge.
			itemFrame.SetPosition(screenWidth - itemFrame_tex.Width / 2 * renderScaleInit, (itemFrame_tex.Height / 2 + 20f) * renderScaleInit);
			itemFrame.SetSize(itemFrame_tex.Width * renderScaleInit, itemFrame_tex.Height * renderScaleInit);
			RootWidget.AddChildLast(itemFrame);
			// ドロップするアイテムを表示する枠の表示 end

			// score表示 start
			scoreName = new ImageBox();
			scoreName.Image = imageAssetManager.FindImage("game_score.png");
			scoreName.PivotType = PivotType.TopCenter;
			// The label is as wide as the frame, and its height keeps the image's aspect ratio. It
			// is placed 10 scaled units below the frame.
			scoreName.SetSize(itemFrame.Width, (itemFrame.Width / scoreName.Image.Width) * scoreName.Image.Height);
			scoreName.SetPosition(screenWidth - scoreName.Width / 2f, itemFrame.Y + itemFrame.Height / 2f + 10f * renderScaleInit);
			RootWidget.AddChildLast(scoreName);

			for (var i = 0; i < 3; i++)
			{
				scoreLabel[i] = new DrawNumber(new Image("/Application/assets/game_time_number.png"));
				scoreLabel[i].Scale = 0.6f * renderScaleInit;
				// Digits run right to left. Digit i is offset by 26 − 43·i scaled units from the
				// label centre, so the ones digit is rightmost.
				scoreLabel[i].PositionX = scoreName.X + 26f * renderScaleInit - i * 43f * renderScaleInit;
				scoreLabel[i].PositionY = scoreName.Y + 60f * renderScaleInit + 5f * (1.0f - scoreLabel[i].Scale);
				scoreLabel[i].ImageAlignment = ImageAlignment.Center;

				RootWidget.AddChildLast(scoreLabel[i]);
			}
			// With 0, only the ones digit stays visible, showing 0, while the tens and hundreds
			// are hidden.
			setScore(0);
			// score表示 end


			// recordScore表示 start
			recordName = new ImageBox();
			recordName.Image = imageAssetManager.FindImage("game_record.png");
			recordName.PivotType = PivotType.TopCenter;
			// The record label is 90% of the score label's width and sits 10 scaled units under
			// it.
			recordName.SetSize(scoreName.Width * 0.9f, (scoreName.Width / recordName.Image.Width) * recordName.Image.Height * 0.9f);
			recordName.SetPosition(screenWidth - recordName.Width / 2f, scoreName.Y + scoreName.Height + 10f * renderScaleInit);
			RootWidget.AddChildLast(recordName);

			recordLabel = new DrawNumber(new Image("/Application/assets/game_record_number.png"));
			recordLabel.Number = (recordScore == -1) ? 0 : recordScore;
			recordLabel.Scale = 0.5f * renderScaleInit;
			recordLabel.PositionX = recordName.X - 18f * renderScaleInit;
			recordLabel.PositionY = recordName.Y + 58f * renderScaleInit + 5f * (1.0f - recordLabel.Scale);
			recordLabel.ImageAlignment = ImageAlignment.Center;
			RootWidget.AddChildLast(recordLabel);
			// recordScore表示 end

			// 制限時間表示 start
			timeName = new ImageBox();
			timeName.Image = imageAssetManager.FindImage("game_time.png");
			timeName.PivotType = PivotType.TopLeft;
			timeName.ImageScaleType = ImageScaleType.AspectInside;
			// Same height as the score label, with the width derived from the image's aspect
			// ratio.
			timeName.SetSize(scoreName.Height / timeName.Image.Height * timeName.Image.Width, scoreName.Height);
			timeName.SetPosition(20f * renderScaleInit, 20f * renderScaleInit);
			RootWidget.AddChildLast(timeName);

			timeLabel = new DrawNumber(new Image("/Application/assets/game_time_number.png"));
			timeLabel.Scale = 0.7f * renderScaleInit;
			timeLabel.PositionX = timeName.X + timeName.Width / 2f + 15f * renderScaleInit;
			timeLabel.PositionY = timeName.Y + timeName.Height / 2f - 4f * renderScaleInit;
			timeLabel.ImageAlignment = ImageAlignment.Center;
			RootWidget.AddChildLast(timeLabel);
			// 制限時間表示 end

			isAppearedBackgroundWidget = true;
		}
		#endregion

		#region メソッド
		/// <summary>
		/// Rebuilds the score from the digit widgets. For example, digits 4, 2, 1 at indexes 0 to 2
		/// give 1·100 + 2·10 + 4 = 124, so the result is limited to what setScore displayed.
		/// </summary>
		private int getScore()
		{
			return (int)scoreLabel[2].Number * 100 + (int)scoreLabel[1].Number * 10 + (int)scoreLabel[0].Number;
		}

		protected override void OnUpdate(float elapsedTime)
		{
			base.OnUpdate(elapsedTime);

			if (isLoading)
			{
				// The first loading frame only creates the manager. Ready is polled on later
				// frames.
				if (imageAssetManager == null)
				{
					imageAssetManager = new ImageAssetManager(Title, stageNumber);
				}
				else if (imageAssetManager.Ready() == true)
				{
					if (isAppearedBackgroundWidget == false)
					{
						AppearBackgroundWidget();
					}
					else
					{
						AppearWidget();
						// A zero-time update lays out the stage objects before the loading image
						// fades.
						currentStage.objectUpdate(0, renderScale);

						// A 500 ms fade. When it ends, the loading widget is removed and disposed,
						// the current preview is shown and the ready dialog opens.
						// GameReadyDialogHidden is what starts play.
						FadeOutEffect fadeOut = new FadeOutEffect(loading, 500.0f, FadeOutEffectInterpolator.Linear);
						fadeOut.EffectStopped += (sender, e) =>
						{
							RootWidget.RemoveChild(loading);
							loading.Dispose();
							SetDropItem(currentItem);

							readyDialog = new GameReadyDialog();
							readyDialog.StartImage();
							readyDialog.Show();
							readyDialog.Hidden += new EventHandler<DialogEventArgs>(GameReadyDialogHidden);
						};
						fadeOut.Start();

						// Loading ends as soon as the fade starts. The play branch still returns
						// early until isPlaying is set.
						isLoading = false;
					}
				}
			}
			else
			{
				if (isPlaying == false)
					return;

				int elapsedTimeMS = (int)stopWatch.ElapsedMilliseconds;
				// Remaining time. For example, a limit of 60000 with 58200 elapsed leaves 1800,
				// which displays as 2.
				int gameTimeMS = currentStage.TimeLimit - elapsedTimeMS;
				setScore(currentStage.Score);
				timeLabel.Number = (long)Math.Ceiling(gameTimeMS / 1000f);

				if (gameTimeMS <= 0)
				{
					// TimeUp clears isPlaying, so this runs once per round.
					TimeUp();
				}
				else
				{
					if (variableScale == true)
					{
						// トリガーに９０度回転が入ったら縮小する
						if (currentStage.IsTrigger == true && scaleCount < scaleCountMax)
						{
							// Each shrink lowers renderScale by one step and reapplies the trigger
							// setup and background transform. Once scaleCount reaches
							// scaleCountMax, the condition fails and the scale stays put.
							scaleCount++;
							renderScale -= renderScalePart;
							currentStage.SetupTrigger(renderScale);
							currentStage.IsTrigger = false;
							variableScale = false;

							float screenWidth = UISystem.GraphicsContext.Screen.Width;
							float screenHeight = UISystem.GraphicsContext.Screen.Height;
							var translate = Matrix4.Translation(new Vector3(screenWidth / 2f, screenHeight, 0.0f));
							var scale = Matrix4.Scale(new Vector3(renderScale, renderScale, 0.0f));
							backgroundImage.Transform3D = translate * scale;
						}
					}

					// アイテム判定の更新
					currentStage.Simulate(click_index, click_pos, diff_pos);
					// ステージに描かれたものの更新
					currentStage.objectUpdate(elapsedTimeMS, renderScale);
				}
			}
		}

		protected override void OnShowing()
		{
			base.OnShowing();
			// Created before the first OnUpdate. The fade started in OnUpdate later removes and
			// disposes it.
			loading = new LoadingImage();
			RootWidget.AddChildLast(loading);
		}

		protected override void OnShown()
		{
			base.OnShown();
		}

		protected override void OnHiding()
		{
			base.OnHiding();
		}

		protected override void OnHidden()
		{
			base.OnHidden();

			// Each image is unloaded from the cache and disposed before its widget is disposed.
			backgroundImage.Image.UnloadFromCache();
			backgroundImage.Image.Dispose();
			backgroundImage.Dispose();

			GC.Collect();

			foreach (ImageBox image in dropItems)
			{
				image.Image.UnloadFromCache();
				image.Image.Dispose();
				image.Dispose();
			}

			scoreName.Image.UnloadFromCache();
			scoreName.Image.Dispose();
			scoreName.Dispose();
			scoreLabel[0].Dispose();
			scoreLabel[1].Dispose();
			scoreLabel[2].Dispose();

			timeName.Dispose();
			timeName.Image.UnloadFromCache();
			timeName.Image.Dispose();
			timeLabel.Dispose();

			recordName.Image.UnloadFromCache();
			recordName.Image.Dispose();
			recordName.Dispose();
			recordLabel.Dispose();

			itemFrame.Image.UnloadFromCache();
			itemFrame.Image.Dispose();
			itemFrame.Dispose();
		}

		// ドロップアイテムの表示制御
		void SetDropItem(int number)
		{
			// Only the preview at index number is shown, placed 10 units (scaled by the current
			// renderScale) left of the frame centre.
			for (var i = 0; i < currentStage.ItemNumber; i++)
			{
				if (i == number)
				{
					dropItems[i].SetPosition(itemFrame.X - 10f * renderScale, itemFrame.Y);
					dropItems[i].Visible = true;
				}
				else
					dropItems[i].Visible = false;
			}
		}

		// ゲームのリセット処理
		void ResetGame()
		{
			// Restores the starting scale and shrink count, then rebuilds the stage with the same
			// stage-number choice as AppearWidget.
			renderScale = renderScaleInit;
			scaleCount = 0;
			float screenWidth = UISystem.GraphicsContext.Screen.Width;
			float screenHeight = UISystem.GraphicsContext.Screen.Height;
			var translate = Matrix4.Translation(new Vector3(screenWidth / 2f, screenHeight, 0.0f));
			var scale = Matrix4.Scale(new Vector3(renderScale, renderScale, 0.0f));
			backgroundImage.Transform3D = translate * scale;

			currentStage.ReleaseScene();
			currentStage = null;
			switch (stageNumber)
			{
				case 2:
					currentStage = new Stage02(this, renderScale, imageAssetManager, pattern);
					break;
				case 3:
					currentStage = new Stage03(this, renderScale, imageAssetManager, pattern);
					break;
				case 4:
					currentStage = new Stage04(this, renderScale, imageAssetManager, pattern);
					break;
				case 5:
					currentStage = new Stage05(this, renderScale, imageAssetManager, pattern);
					break;
				default:
					currentStage = new Stage01(this, renderScale, imageAssetManager, pattern);
					break;
			}
			currentStage.SetupTrigger(renderScale);
			currentStage.SetDebugBuffer();

			currentItem = currentStage.CurrentItem;
			// All previews return to the resting size before the current one is shown.
			foreach (ImageBox image in dropItems)
			{
				image.SetSize(Util.nextWidth * Util.renderScale, Util.nextHeight * Util.renderScale);
			}
			SetDropItem(currentItem);

			AudioManager.SetBGM("/Application/assets/sound/game_stage_sound" + stageNumber + ".mp3");
			AudioManager.Play();

			// The record is read again for the new round.
			recordScore = OptionManager.GetStageScore(stageNumber);
			recordLabel.Number = (recordScore == -1) ? 0 : recordScore;
			currentStage.objectUpdate(0, renderScale);
			setScore(currentStage.Score);
			timeLabel.Number = (long)Math.Ceiling(currentStage.TimeLimit / 1000f);

			// Reuses the dialog whose Hidden handler was attached during loading, so hiding it
			// restarts the stopwatch and play.
			readyDialog.StartImage();
			readyDialog.Show();
		}

		// 時間終了時の処理
		void TimeUp()
		{
			// Stops the clock first, so elapsed time no longer advances while the dialog is up.
			stopWatch.Stop();

			AudioManager.SetBGM("/Application/assets/sound/game_end_sound.mp3");
			AudioManager.Play();

			isPlaying = false;
			// Taken from the digit widgets, so it matches the score shown on screen.
			int score = getScore();
			timeUpDialog = new TimeUpDialog(stageNumber, renderScaleInit, score, recordScore, imageAssetManager);
			timeUpDialog.RetryButton.ButtonAction += new EventHandler<TouchEventArgs>(RetryEventHandler);
			timeUpDialog.TopButton.ButtonAction += new EventHandler<TouchEventArgs>(TopEventHandler);
			timeUpDialog.Show();
		}

		// ステージ中のドロップアイテムをレイヤーの下部に表示する
		public void AddChildForItem(PhysicsDropItem item)
		{
			// Inserts the item widget just before the frame in the child order, or, in the method
			// below, just after it, which places it under or over the frame and the widgets added
			// after it.
			RootWidget.InsertChildBefore(item, itemFrame);
		}

		// ステージ中のドロップアイテムをレイヤーの上部に表示する
		public void AddChildForItemForeground(PhysicsDropItem item)
		{
			RootWidget.InsertChildAfter(item, itemFrame);
		}
		#endregion

		#region 画面操作
		#region Method
		// ドロップするアイテムのドラッグイベント
		void ItemStartDragEventHandler(object sender, DragEventArgs e)
		{
			float x = e.WorldPosition.X;
			float y = e.WorldPosition.Y;
			// The preview jumps to the touch point and grows to the item size. Items 2 and 3 are
			// further multiplied by torrifenScale.
			dropItems[currentItem].SetPosition(x, y);
			dropItems[currentItem].SetSize(Util.itemWidth * Util.renderScale, Util.itemHeight * Util.renderScale);
			if (currentItem == 2 || currentItem == 3)
			{
				dropItems[currentItem].SetSize(dropItems[currentItem].Width * Util.torrifenScale, dropItems[currentItem].Height * Util.torrifenScale);
			}
		}

		// ドロップするアイテムのドラッグ終了イベント
		void ItemEndDragEventHandler(object sender, DragEventArgs e)
		{
			dropItems[currentItem].Alpha = 1f;
			dropItems[currentItem].SetSize(Util.nextWidth * Util.renderScale, Util.nextHeight * Util.renderScale);

			// Converts the screen point to stage coordinates. x is measured from the screen
			// centre, y is flipped and measured from the centre, both are divided by renderScale,
			// and y then gets an offset that is zero at scale 1. For example, with height 544 and
			// scale 0.5 the offset is 544·0.5/2/0.5 = 272.
			float x = (e.WorldPosition.X - UISystem.GraphicsContext.Screen.Width / 2) / renderScale;
			float y = ((-e.WorldPosition.Y) + UISystem.GraphicsContext.Screen.Height / 2) / renderScale;
			y += (UISystem.GraphicsContext.Screen.Height * (1f - renderScale) / 2f) / renderScale;		//下に逃がす
			// A drop point inside an existing body is refused and the same item returns to the
			// frame. Otherwise the body is added at the current play time, the next item is taken
			// from the stage, and a shrink is requested.
			if (currentStage.CheckInsideBody(new Vector2(x, y)))
			{
				SetDropItem(currentItem);
			}
			else
			{
				currentStage.AddItemBody(new Vector2(x, y), (int)stopWatch.ElapsedMilliseconds, renderScale);
				currentItem = currentStage.CurrentItem;
				SetDropItem(currentItem);
				variableScale = true;
			}
		}

		// ドロップするアイテムのドラッグ中イベント
		void ItemDragEventHandler(object sender, DragEventArgs e)
		{
			float x = e.WorldPosition.X;
			float y = e.WorldPosition.Y;
			dropItems[currentItem].SetPosition(x, y);

			float x_local = (x - UISystem.GraphicsContext.Screen.Width / 2) / renderScale;
			float y_local = ((-y) + UISystem.GraphicsContext.Screen.Height / 2) / renderScale;
			y_local += (UISystem.GraphicsContext.Screen.Height * (1f - renderScale) / 2f) / renderScale;		//下に逃がす
			// Uses the same conversion as the drag end. A 0.7 alpha shows that releasing here
			// would be refused.
			if (currentStage.CheckInsideBody(new Vector2(x_local, y_local)))
			{
				dropItems[currentItem].Alpha = 0.7f;
			}
			else
			{
				dropItems[currentItem].Alpha = 1f;
			}
		}

		// リトライの処理
		void RetryEventHandler(object sender, TouchEventArgs e)
		{
			timeUpDialog.Hide();
			// The dialog is disposed before ResetGame starts a new round with the same scene and
			// assets.
			timeUpDialog.Dispose();

			ResetGame();
		}

		// セレクト画面に戻る処理
		void TopEventHandler(object sender, TouchEventArgs e)
		{
			// Releases the asset manager, dialog, stage and ready dialog images, then switches to
			// a new SelectScene.
			imageAssetManager.Dispose();

			timeUpDialog.Hide();
			timeUpDialog.Dispose();
			timeUpDialog = null;

			currentStage.ReleaseScene();
			currentStage = null;
			loading = null;

			readyDialog.ReleaseImage();
			readyDialog = null;

			GC.Collect();

			SelectScene scene = new SelectScene(false);
			UISystem.SetScene(scene);
		}

		// ゲームの準備画面が終わったタイミングでタイムリミットの計測を始める処理
		void GameReadyDialogHidden(object sender, DialogEventArgs e)
		{
			// Reset before Start, so each round, including retries, counts from zero.
			stopWatch.Reset();
			stopWatch.Start();
			isPlaying = true;
		}
		#endregion
		#endregion

		#region 物理シミュレート
		#region Field
		public void DrawAllBody(ref GraphicsContext graphics, ref ShaderProgram program, Matrix4 renderMatrix, int click_index)
		{
			// Forwards drawing to the current stage, which must not be null.
			currentStage.DrawAllBody(ref graphics, ref program, renderMatrix, click_index);
		}
		#endregion

		/// <summary>
		/// Splits the score into digits, lowest first. Digits above the highest nonzero one stay
		/// hidden, and only three digits are kept: 57 shows 5 and 7 with the hundreds hidden, while
		/// 1234 shows 234.
		/// </summary>
		private void setScore(int nowScore)
		{
			scoreLabel[0].Number = 0;
			scoreLabel[1].Number = 0;
			scoreLabel[2].Number = 0;

			scoreLabel[1].Visible = false;
			scoreLabel[2].Visible = false;

			var index = 0;
			var score = nowScore;
			while (index < 3 && score > 0)
			{
				scoreLabel[index].Number = score % 10;
				scoreLabel[index].Visible = true;
				score /= 10;
				index++;
			}
		}
		#endregion
	}
}
