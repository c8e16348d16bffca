/*
 * Draws an image box that follows a 2D physics body: the owner passes physics coordinates, angle
 * and scale to SetItemPosition, SetRotate and SetScale, and OnUpdate rebuilds Transform3D from the
 * stored values on each update. Each start plays the frame animation once through, and
 * StartAnimationLanding also adds two child images that blink in turn.
 */
using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.Core.Imaging;
using Sce.PlayStation.HighLevel.UI;
using Sce.PlayStation.Core.Audio;
using Sce.PlayStation.HighLevel.Physics2D;

namespace Torrifen
{
	public class PhysicsDropItem : AnimationImageBox
	{
		// Constant
		private const int effectFrameInterval = 6;
		/// <summary>
		/// Blink timing in updates: visibility flips when effectFrame is 0, 6, 12 and 18, and both
		/// images are hidden once it reaches 24.
		/// </summary>
		private const int effectFrameMax = 24;
		// UI
		private float positionX;
		private float positionY;
		private float scaleX;
		private float scaleY;
		private float degree;

		// Physics
		public List<int> bodyNumbers = new List<int>();
		private float adjustX;
		private float adjustY;
		/// <summary>
		/// Baseline scale; SetScale multiplies it, and SetItemPosition measures shrinkage against
		/// it.
		/// </summary>
		private float initScale;
		public bool isFirstCollision;

		// Animation
		public int animationInterval;
		public float animationSpeed;
		public int lastAnimationTime;

		private bool isAnimation;
		private float animationTotal;

		private int itemScore;
		// Sound
		public int soundIndex;

		// Effect
		private ImageBox[] effects;
		private bool isEffect;
		private int effectFrame;

		public PhysicsDropItem(float scale, int score, float adjustx, float adjusty, int index)
		{
			this.positionX = 0.0f;
			this.positionY = 0.0f;
			this.scaleX = scale;
			this.scaleY = scale;
			this.adjustX = adjustx;
			this.adjustY = adjusty;
			this.initScale = scale;

			this.itemScore = score;
			this.isFirstCollision = false;

			this.animationInterval = 5000;
			this.animationSpeed = 130;
			this.lastAnimationTime = 0;
			this.isAnimation = false;
			this.animationTotal = 0.0f;

			this.soundIndex = index;

			this.isEffect = false;
		}

		protected override void OnUpdate(float elapsedTime)
		{
			base.OnUpdate (elapsedTime);


			Matrix4 translate = Matrix4.Translation(new Vector3(this.positionX, this.positionY, 0.0f));
			Matrix4 scale = Matrix4.Scale(new Vector3(this.scaleX, this.scaleY, 0.0f));
			Matrix4 rotation = Matrix4.RotationZ(this.degree);

			// Sprite's transform
			this.Transform3D = translate * scale * rotation;

			// Counts down the length set in StartAnimation and stops once it drops below zero, so
			// the animation runs once through its frames.
			if (this.isAnimation) {
				animationTotal -= elapsedTime;
				if (animationTotal < 0)
				{
					this.Stop();
					this.isAnimation = false;
				}
			}

			if (this.isEffect) {
				if(effectFrame >= effectFrameMax)
				{
					this.isEffect = false;
					this.effects[0].Visible = false;
					this.effects[1].Visible = false;
				}else{
					if (effectFrame%effectFrameInterval == 0) {
						this.effects[0].Visible = !this.effects[0].Visible;
						this.effects[1].Visible = !this.effects[1].Visible;
					}
					effectFrame++;
				}
			}
		}

		protected override void DisposeSelf()
		{
			base.DisposeSelf();

			if (this.effects != null)
			{
				foreach (ImageBox obj in this.effects)
				{
					obj.Image.Dispose();
					obj.Dispose();
				}
			}
		}


		public int ItemScore {
			get{ return itemScore; }
		}

		public bool IsAnimation {
			get { return isAnimation; }
		}

		public void StartAnimation(float interval)
		{
			// A call while running is ignored and keeps the old interval. The length is frames
			// times interval, so 4 frames at 130 gives 520.
			if (isAnimation)
				return;
			FrameInterval = interval;
			Start ();
			isAnimation = true;
			this.animationTotal = FrameCount * FrameInterval;
		}

		public void StartAnimationCycle(int time){
			// With interval 5000 and the last start at 0, time 4999 does nothing, while 5000
			// starts the animation and records 5000.
			if (FrameCount < 2)
				return;
			if (lastAnimationTime+animationInterval <= time)  // 5 second
			{
				this.lastAnimationTime = time;
				StartAnimation(animationSpeed);
			}
		}

		public void StartAnimationLanding(float interval)
		{
			if (FrameCount < 2)
				return;

			// The first image starts visible and the second hidden, so each blink swaps them.
			effects = new ImageBox[2];
			for (int i=0; i<2; i++)
			{
				effects[i] = new ImageBox();
				effects[i].Image = new ImageAsset(Util.name("/Application/assets/game_end_kira_0"+(i+3)+".png"));
				effects[i].PivotType = PivotType.MiddleCenter;
				effects[i].SetPosition(Width/2, Height/2);
				effects[i].SetSize(effects[i].Image.Width, effects[i].Image.Height);

				this.AddChildLast(effects[i]);

				if(i==0){
					effects[i].Visible = true;
				}else{
					effects[i].Visible = false;
				}
				this.effectFrame = 0;
			}
			this.isEffect = true;
			StartAnimation(interval);
		}

		public void SetItemPosition(float x, float y)
		{
			// Uses the stored angle and scale, so call SetRotate and SetScale first. The last term
			// is zero at initScale; at half of it on a 500-pixel-high screen it adds 125.
			Vector2 pos = PhysicsToSprite (x, y);
			positionX = pos.X - adjustX*(float)Math.Sin(degree)*scaleX;
			positionY = pos.Y - adjustY*(float)Math.Cos(degree)*scaleY + UISystem.GraphicsContext.Screen.Height*(1 - scaleY/initScale)/2;
		}

		public void SetRotate(float d)
		{
			// Stored negated because PhysicsToSprite flips the y axis, which also flips the
			// direction of turning.
			degree = -d;
		}
		public void SetScale(float scale)
		{
			this.scaleX = scale * initScale;
			this.scaleY = scale * initScale;
		}

		private Vector2 PhysicsToSprite(float x, float y)
		{
			// The physics origin maps to the screen centre with y pointing up, so a physics y of
			// 10 lands 10 above the centre.
			return new Vector2 (x + UISystem.GraphicsContext.Screen.Width/2, -y + UISystem.GraphicsContext.Screen.Height/2);
		}
	}
}
