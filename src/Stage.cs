/*
 * Base of a physics stage: subclasses fill the item tables and add bodies, and this class keeps
 * the dropped items in step with their bodies. Each frame, objectUpdate copies body positions to
 * sprites, marks an item landed on its first contact, removes items that fell below the screen,
 * and raises isTrigger when a landed item meets the top trigger. Physics positions are screen
 * pixels times screenScale, centred on the screen with y up.
 */
using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.HighLevel.UI;
using Sce.PlayStation.HighLevel.Physics2D;

namespace Torrifen
{
	public abstract class Stage : PhysicsScene
	{
		public enum ItemType
		{
			Normal,
			Torrifen
		}

		// 画面外に落ちたとみなす距離
		private const float fallOutMargin = 200.0f;

		protected static ImageAssetManager imageAssetManager;

		// アイテム
		protected int itemNumber;
		protected ImageAsset[] itemImages;
		protected float[] itemScales;
		protected float standScale;
		protected int[] itemScores;
		protected int[] itemRates;			// 出現率(累積)
		protected int[] itemShapeIndexes;
		protected int[] itemTriggerShapeIndexes;
		protected uint[] itemTriggerBodyIndexes;
		protected uint triggerIndex;		// 上のトリガー
		protected Dictionary<int, ItemType> itemTypeList;
		protected List<int> itemTorrifenList;
		protected SoundManager soundManager;

		// ゲーム
		protected int timeLimit;
		protected int torrifenPeriod;
		protected bool isTorrifenAppear;
		protected int currentItem;
		protected int score;
		protected uint newFilter;
		protected int pattern;

		// 画面
		protected float screenWidth;
		protected float screenHeight;
		protected float screenScale;		// 1ピクセルあたりの物理単位

		private GameScene scene;
		private List<PhysicsDropItem> dropItemList;
		/// <summary>
		/// Pixel centre that makePhysicsShape took out of each shape's points; CheckInsideBody uses
		/// it to line a body up with its image.
		/// </summary>
		private Dictionary<PhysicsShape, Vector2> shapeMeans;
		private float renderScale;
		private bool isTrigger;
		private int torrifenIndex;
		private Random random;

		public Stage (GameScene scene, float scale, ImageAssetManager manager, int p)
		{
			this.scene = scene;
			this.renderScale = scale;
			this.pattern = p;
			Stage.imageAssetManager = manager;

			this.screenWidth = UISystem.GraphicsContext.Screen.Width;
			this.screenHeight = UISystem.GraphicsContext.Screen.Height;
			// 0.01 physics units per pixel, so 500 pixels is 5 units.
			this.screenScale = 0.01f;

			this.dropItemList = new List<PhysicsDropItem> ();
		}

		public override void InitScene ()
		{
			base.InitScene ();

			// The tables are sized from itemNumber, which must hold its final count before
			// base.InitScene runs.
			this.itemImages = new ImageAsset[this.itemNumber];
			this.itemScales = new float[this.itemNumber];
			this.itemScores = new int[this.itemNumber];
			this.itemRates = new int[this.itemNumber];
			this.itemShapeIndexes = new int[this.itemNumber];
			this.itemTriggerShapeIndexes = new int[this.itemNumber];
			this.itemTriggerBodyIndexes = new uint[this.itemNumber];
			this.itemTypeList = new Dictionary<int, ItemType> ();
			this.itemTorrifenList = new List<int> ();
			this.shapeMeans = new Dictionary<PhysicsShape, Vector2> ();

			this.score = 0;
			this.currentItem = 0;
			this.isTrigger = false;
			this.torrifenIndex = 0;
			this.isTorrifenAppear = false;
			this.newFilter = 2;
			this.standScale = 1.0f;
			this.random = new Random ();
		}

		public override void ReleaseScene ()
		{
			base.ReleaseScene ();

			foreach (PhysicsDropItem item in this.dropItemList) {
				this.scene.RootWidget.RemoveChild (item);
				item.Dispose ();
			}
			this.dropItemList.Clear ();
		}

		public abstract void AddBaseBody ();

		public abstract void SetStartParam ();

		public abstract void AddItemBody (Vector2 touchUpPoint, int time, float scale);

		// 画像のピクセル座標(y下向き)を、全点の平均を中心とした物理座標の図形にする
		protected PhysicsShape makePhysicsShape (Vector2[] points, float scale)
		{
			// Example: points (0,0), (100,0), (100,50) have mean (66.67, 16.67); (100,0) becomes
			// (33.33, 16.67) after the y flip, then 0.33, 0.17 units at scale 1.
			Vector2 mean = new Vector2 (0, 0);
			foreach (Vector2 p in points) {
				mean.X += p.X;
				mean.Y += p.Y;
			}
			mean.X /= points.Length;
			mean.Y /= points.Length;

			Vector2[] vertices = new Vector2[points.Length];
			for (int i = 0; i < points.Length; i++) {
				vertices [i] = new Vector2 (points [i].X - mean.X, -(points [i].Y - mean.Y))
					* scale * this.screenScale;
			}
			PhysicsShape shape = new PhysicsShape (vertices, points.Length);
			this.shapeMeans [shape] = mean;
			return shape;
		}

		protected PhysicsDropItem CreateDropItem (
			ImageAsset image,
			float scale,
			int score,
			int frameCount,
			float adjustX,
			float adjustY,
			int soundIndex,
			int time)
		{
			PhysicsDropItem item = new PhysicsDropItem (scale, score, adjustX, adjustY, soundIndex);
			item.Image = image;
			item.FrameCount = frameCount;
			// The image holds frameCount frames side by side, so a 300-pixel strip with 3 frames
			// gives 100-pixel frames.
			item.FrameWidth = image.Width / frameCount;
			item.FrameHeight = image.Height;
			item.SetSize (item.FrameWidth, item.FrameHeight);
			item.PivotType = PivotType.MiddleCenter;
			item.lastAnimationTime = time;
			return item;
		}

		// 土台は奥、落としたアイテムは手前に表示する
		protected void AddDropItem (PhysicsDropItem item)
		{
			this.dropItemList.Add (item);
			this.SetItemTransform (item);
			if (item.isFirstCollision) {
				this.scene.AddChildForItem (item);
			} else {
				this.scene.AddChildForItemForeground (item);
			}
		}

		// 次のアイテムを決める。Torrifenは決まった間隔で出す
		protected void SetNextItem (int time)
		{
			// Torrifen item k is due once time reaches k times torrifenPeriod; with a period of
			// 30, the first comes at 0 and the second at 30. After the last one, only random picks
			// follow.
			if (this.isTorrifenAppear
				&& time >= this.torrifenIndex * this.torrifenPeriod) {
				this.currentItem = this.itemTorrifenList [this.torrifenIndex++];
				if (this.torrifenIndex >= this.itemTorrifenList.Count) {
					this.isTorrifenAppear = false;
				}
				return;
			}

			// r runs from 0 to 99; with cumulative rates 60, 90, 100, r = 75 picks item 1. An r at
			// or above every rate leaves currentItem unchanged.
			int r = this.random.Next (100);
			for (int i = 0; i < this.itemNumber; i++) {
				if (r < this.itemRates [i]) {
					this.currentItem = i;
					break;
				}
			}
		}

		public void objectUpdate (int time, float renderScale)
		{
			this.renderScale = renderScale;

			// Walks a copy, because fallen items are removed from dropItemList inside the loop.
			foreach (PhysicsDropItem item in this.dropItemList.ToArray ()) {
				if (item.bodyNumbers.Count == 0) {
					continue;
				}
				uint root = (uint)item.bodyNumbers [0];
				this.SetItemTransform (item);

				// 最初に何かに触れたら着地
				if (!item.isFirstCollision && this.IsTouching (root)) {
					// The flag never clears, so the landing sound and animation run once per item.
					item.isFirstCollision = true;
					this.soundManager.Play (item.soundIndex);
					item.StartAnimationLanding (item.animationSpeed);
				}
				item.StartAnimationCycle (time);

				// 画面の下に落ちたら消して、得点を戻す
				if (this.sceneBodies [root].position.Y / this.screenScale
					< -this.screenHeight / 2 - fallOutMargin) {
					// Physics y is divided by screenScale to get pixels, so y -5.0 is -500. With a
					// 544-pixel-high screen the cutoff is -272 - 200 = -472, so that item is
					// removed.
					this.dropItemList.Remove (item);
					this.scene.RootWidget.RemoveChild (item);
					item.Dispose ();
					this.score -= item.ItemScore;
					this.sceneBodies [root].groupFilter = 0;
					continue;
				}

				// Only landed items can raise isTrigger, and it stays true until it is cleared
				// through IsTrigger.
				if (item.isFirstCollision && this.QueryContact (this.triggerIndex, root)) {
					this.isTrigger = true;
				}
			}
		}

		// 上のトリガーを表示範囲の上端に置く
		public void SetupTrigger (float renderScale)
		{
			this.renderScale = renderScale;
			// The visible half-height grows as renderScale shrinks: height 544 at renderScale 0.8
			// puts the trigger 680 - 272 = 408 pixels above centre, which is 4.08 units. At
			// renderScale 1 it sits at the screen's top edge.
			this.sceneBodies [this.triggerIndex].position =
				new Vector2 (0, this.screenHeight / renderScale - this.screenHeight / 2)
					* this.screenScale;
		}

		public void SetDebugBuffer ()
		{
		}

		public void FetchItemImage (ImageBox image, int index)
		{
			image.Image = this.itemImages [index];
		}

		// 今のアイテムをposに置いたとき、他の物体に重なるか
		public bool CheckInsideBody (Vector2 position)
		{
			// The trigger body stays where it was moved after the test. The mean shift lines it up
			// with the image: a 100x60 image with mean (60, 20) at s = 1 moves it 10 right and 10
			// up.
			uint index = this.itemTriggerBodyIndexes [this.currentItem];
			Vector2 pos = position;
			Vector2 mean;
			if (this.shapeMeans.TryGetValue (this.sceneShapes [this.itemTriggerShapeIndexes [this.currentItem]], out mean)) {
				ImageAsset image = this.itemImages [this.currentItem];
				float s = this.itemScales [this.currentItem];
				pos.X += (mean.X - image.Width / 2.0f) * s;
				pos.Y -= (mean.Y - image.Height / 2.0f) * s;
			}
			this.sceneBodies [index].position = pos * this.screenScale;
			return this.IsTouching (index);
		}

		public int ItemNumber {
			get { return this.itemNumber; }
		}

		public int CurrentItem {
			get { return this.currentItem; }
		}

		public int Score {
			get { return this.score; }
		}

		public int TimeLimit {
			get { return this.timeLimit; }
		}

		public bool IsTrigger {
			get { return this.isTrigger; }
			set { this.isTrigger = value; }
		}

		// 物理の位置をスプライトに反映する
		private void SetItemTransform (PhysicsDropItem item)
		{
			if (item.bodyNumbers.Count == 0) {
				return;
			}
			PhysicsBody body = this.sceneBodies [item.bodyNumbers [0]];
			// Physics units become pixels and are then zoomed: (1.2, -0.5) at screenScale 0.01 and
			// renderScale 0.8 gives (96, -40).
			item.SetScale (this.renderScale);
			item.SetRotate (body.rotation);
			item.SetItemPosition (
				body.position.X / this.screenScale * this.renderScale,
				body.position.Y / this.screenScale * this.renderScale);
		}

		// トリガー以外の物体に触れているか
		private bool IsTouching (uint index)
		{
			// Skips the body itself, compound members that are not roots, the top trigger and
			// every item trigger body, so only solid roots count.
			for (uint i = 0; i < this.numBody; i++) {
				if (i == index || this.compoundMap [i] != i || i == this.triggerIndex
					|| Array.IndexOf (this.itemTriggerBodyIndexes, i) >= 0) {
					continue;
				}
				if (this.QueryContact (index, i)) {
					return true;
				}
			}
			return false;
		}
	}
}
