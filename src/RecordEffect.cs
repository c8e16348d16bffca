/*
 * Plays a repeating sparkle: three effects, each with its own position, scale and start delay,
 * step through five frame images every 100 ms, and every 2000 ms initEffect restarts them all.
 * Each of the five UISprites holds three units, one per effect; every frame OnUpdate zeroes and
 * hides them all, then shows only the unit of each running effect's current frame image.
 */
using Sce.PlayStation.HighLevel.UI;

namespace Torrifen
{
	public class RecordEffect : Widget
	{
		/// 画像数
		private const int effectImageMax = 5;

		/// 演出数
		private const int effectNumber = 3;

		/// エフェクトの更新時間(ミリ秒)
		private const float intervalMax = 100;

		/// 演出ごとの表示位置・拡大率・開始待ち時間
		private float[] posx = new float[] { -10.0f, -350.0f, -170.0f };
		/// <summary>
		/// Index-matched with posx: effect 0 starts at once at full size, effect 1 after 250 ms at
		/// half size, effect 2 after 625 ms at 0.75.
		/// </summary>
		private float[] posy = new float[] { -60.0f, 100.0f, 300.0f };
		private float[] scale = new float[] { 1.0f, 0.5f, 0.75f };
		private float[] time = new float[] { 0.0f, 250.0f, 625.0f };

		// エフェクトのスプライトテーブル
		UISprite[] effectSpriteTable = new UISprite[effectImageMax];

		// アニメの更新時間
		float[] interval = new float[effectNumber];

		// 待ち時間
		float[] wait = new float[effectNumber];

		// 表示イメージ
		int[] imageIndex = new int[effectNumber];
		/// <summary>
		/// Set by initEffect; zeroing width and height after the last frame hides that effect until
		/// the next restart.
		/// </summary>
		float[] imageX = new float[effectNumber];
		float[] imageY = new float[effectNumber];
		float[] imageW = new float[effectNumber];
		float[] imageH = new float[effectNumber];

		// 表示中フラグ
		bool[] imageFlag = new bool[effectNumber];


		// 再初期化までの時間
		float timer;

		/// <summary>
		/// エフェクト用スプライトの生成
		/// </summary>
		public RecordEffect (ImageAssetManager mgr)
		{
			// エフェクト
			for (int i = 0; i < effectImageMax; i++) {
				// num runs 1 to 5, giving the frame names game_end_kira_01.png to
				// game_end_kira_05.png.
				int num = i + 1;
				// Three units per sprite, so each effect draws through its own unit of the shared
				// frame image.
				effectSpriteTable[i] = new UISprite(effectNumber);
				effectSpriteTable[i].Image = mgr.FindImage("game_end_kira_0" + num + ".png");
				effectSpriteTable[i].ShaderType = ShaderType.TextureRgba;
				RootUIElement.AddChildLast (effectSpriteTable[i]);
			}
			TouchResponse = false;
			// initEffect sets timer to 2000, but the next line sets it to 0, so the first OnUpdate
			// calls initEffect again before counting.
			initEffect();
			timer = 0.0f;
		}
			
		/// <summary>
		/// 更新
		///  １：エフェクトの更新
		///  ２：エフェクトの描画
		/// </summary>
		protected override void OnUpdate(float elapsedTime)
		{
			base.OnUpdate (elapsedTime);
			timer -= elapsedTime;
			// Restarts all three effects every 2000 ms, whether or not they have finished.
			if (timer <= 0.0f) {
				initEffect ();
			}

			// 開始待ち
			if (!imageFlag[0])
			{
				// Counts down the start delay; once it runs out the effect begins at frame 0.
				wait[0] -= elapsedTime;
				if (wait[0] <= 0)
				{
					imageIndex[0]=0;
					imageFlag[0]=true;
				}
			}
			if (!imageFlag[1])
			{
				wait[1] -= elapsedTime;
				if (wait[1] <= 0)
				{
					imageIndex[1]=0;
					imageFlag[1]=true;
				}
			}
			if (!imageFlag[2])
			{
				wait[2] -= elapsedTime;
				if (wait[2] <= 0)
				{
					imageIndex[2]=0;
					imageFlag[2]=true;
				}
			}

			//全員並列
			if (imageFlag[0])
			{
				interval[0] -= elapsedTime;
				if (interval[0] <= 0)
				{
					// Advances one frame per 100 ms; after five steps the index reaches 5, past
					// the last image.
					interval[0] = intervalMax;
					imageIndex[0]++;
					// Past the last frame, the size is zeroed so the draw loop below skips this
					// effect; effect 0 thus shows frames 0 to 4 over about 500 ms, then stays
					// hidden until the restart.
					if (imageIndex[0] >= effectImageMax)
					{
						imageX[0] = 0;
						imageY[0] = 0;
						imageW[0] = 0;
						imageH[0] = 0;
					}
				}
			}
			if (imageFlag[1])
			{
				interval[1] -= elapsedTime;
				if (interval[1] <= 0)
				{
					interval[1] = intervalMax;
					imageIndex[1]++;
					if (imageIndex[1] >= effectImageMax)
					{
						imageX[1] = 0;
						imageY[1] = 0;
						imageW[1] = 0;
						imageH[1] = 0;
					}
				}
			}
			if (imageFlag[2])
			{
				interval[2] -= elapsedTime;
				if (interval[2] <= 0)
				{
					interval[2] = intervalMax;
					imageIndex[2]++;
					if (imageIndex[2] >= effectImageMax)
					{
						imageX[2] = 0;
						imageY[2] = 0;
						imageW[2] = 0;
						imageH[2] = 0;
					}
				}
			}

			//描画
			UISpriteUnit unit;
			int indx;
			// Clears every unit and hides every sprite first, so a frame image drawn last update
			// does not linger.
			for ( int numindx=0; numindx < effectNumber; numindx++ )
			{
				for ( indx = 0; indx < effectImageMax; indx++ ) {
					unit = effectSpriteTable[indx].GetUnit(numindx);
					unit.SetPosition(0, 0);
					unit.SetSize(0, 0);
					effectSpriteTable[indx].Visible = false;
				}
			}

			for ( int numindx=0; numindx < effectNumber; numindx++ )
			{
				// A zero width or height marks a finished effect, which also keeps an index of 5
				// or more out of effectSpriteTable.
				if (imageFlag[numindx] && imageW[numindx] != 0.0f && imageH[numindx] != 0.0f)
				{
					unit = effectSpriteTable[imageIndex[numindx]].GetUnit(numindx);
					unit.SetPosition(imageX[numindx], imageY[numindx]);
					unit.SetSize(imageW[numindx], imageH[numindx]);
					effectSpriteTable[imageIndex[numindx]].Visible = true;
				}
			}

		}

		private void initEffect()
		{
			int numindx, indx;
			for ( numindx=0; numindx < effectNumber; numindx++ )
			{
				for ( indx = 0; indx < effectImageMax; indx++ ) {
					UISpriteUnit unit = effectSpriteTable[indx].GetUnit(numindx);
					unit.SetPosition(0, 0);
					unit.SetSize(0, 0);
				}
				// Base positions and sizes are scaled to the screen; at scale 1 effect 1 sits at
				// (-350, 100) with half of baseWidth and baseHeight.
				imageX[numindx] = posx[numindx] * Util.renderScale;
				imageY[numindx] = posy[numindx] * Util.renderScale;
				imageW[numindx] = Util.baseWidth * scale[numindx] * Util.renderScale;
				imageH[numindx] = Util.baseHeight * scale[numindx] * Util.renderScale;
				interval[numindx] = intervalMax;
				wait[numindx] = time[numindx];
				imageIndex[numindx] = 0;
				imageFlag[numindx] = false;
			}

			for (numindx=0; numindx < effectImageMax; numindx++)
			{
				effectSpriteTable[numindx].Visible = false;
			}
			timer = 2000.0f;
		}
	}
}
