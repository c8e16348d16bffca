/*
 * Sets up one Stage subclass. InitScene loads four item images, derives their scales, scores and
 * rates, and fills sceneShapes with the floor, launcher, cannon, item and item-trigger shapes,
 * recording where each item's shapes start. AddBaseBody turns those shapes into bodies: a floor, a
 * trigger launcher, one trigger body per item, a stand merged from ten small circles, and a
 * two-piece cannon merged into one body and jointed to the stand. SetStartParam fills the item
 * type and Torrifen lists and the timing, then selects the first item. AddItemBody builds, merges
 * and scores the bodies for currentItem at a release point, then picks the next item.
 */
using System;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Environment;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;
using Sce.PlayStation.HighLevel.Physics2D;
using Sce.PlayStation.HighLevel.UI;
using Sce.PlayStation.Rudimentary;

using Sce.PlayStation.Core.Audio;

namespace Torrifen
{
	public class Stage01 : Stage
	{
		/// <summary>
		/// itemNumber is set before InitScene because InitScene's scale loop and AddBaseBody's
		/// trigger-body loop both run up to it; every per-item array here is filled for indexes 0
		/// to 3 only.
		/// </summary>
		public Stage01 (GameScene scene, float scale, ImageAssetManager manager, int p) : base (scene, scale, manager, p)
		{
			this.itemNumber = 4;
			this.InitScene ();
		}
		
		
		~Stage01 ()
		{
		}
	
		public override void ReleaseScene ()
		{
			base.ReleaseScene ();
		}
	
		/// <summary>
		/// Order matters: base setup runs first, shapes are stored with numShape rising by one
		/// each, AddBaseBody reads shapes 0 to 4 by literal index, and SetStartParam runs last,
		/// after all bodies exist.
		/// </summary>
		public override void InitScene ()
		{
			base.InitScene ();
			this.sceneName = "Stage01";
	
			this.itemImages [0] = imageAssetManager.FindImage ("game_stage1_01.png");
			this.itemImages [1] = imageAssetManager.FindImage ("game_stage1_02.png");
			this.itemImages [2] = imageAssetManager.FindImage ("game_stage1_03.png");
			this.itemImages [3] = imageAssetManager.FindImage ("game_stage1_04.png");
			// Fits each image's longer side to Util.itemWidth; a 400 x 160 image takes max = 400,
			// so its scale is Util.itemWidth / 400, and that same factor later scales the item's
			// pixel-space polygons.
			for (int i = 0; i < this.itemNumber; i++) {
				int width = itemImages [i].Width;
				int height = itemImages [i].Height;
				int max = width > height ? width : height;
				itemScales [i] = Util.itemWidth / max;
			}
			// Items 2 and 3 get an extra Util.torrifenScale factor, matching the two entries typed
			// ItemType.Torrifen in SetStartParam; their body and trigger shapes inherit it through
			// itemScales.
			itemScales [2] *= Util.torrifenScale;
			itemScales [3] *= Util.torrifenScale;
			// standScale multiplies every stand and cannon offset in AddBaseBody, so 1.0 leaves
			// those unscaled offsets as written.
			this.standScale = 1.0f;
	
			// Items 0 and 1 score 10 and the Torrifen-typed items 2 and 3 score 50; AddItemBody
			// passes the chosen entry to CreateDropItem and adds the drop's ItemScore to score.
			this.itemScores [0] = 10;
			this.itemScores [1] = 10;
			this.itemScores [2] = 50;
			this.itemScores [3] = 50;
	
			// The rates ascend and end at 100; the steps between them are 35, 35, 15 and 15.
			this.itemRates [0] = 35;		
			this.itemRates [1] = 70;		
			this.itemRates [2] = 85;		
			this.itemRates [3] = 100;		
	
	
			this.soundManager = new SoundManager (1);
	
			//			ここから図形の座標指定
			//			PhysicsShapeという箱に図形の座標集合を詰め込んでから、sceneShapesに格納する
	
			//			1.床画像の位置を作成
			this.sceneShapes [this.numShape] = new PhysicsShape (new Vector2 (this.screenWidth / 2, 35) * this.screenScale);
			// This increment leaves the floor at index 0 and the launcher at index 1, the two
			// literal indexes AddBaseBody builds them from.
			this.numShape++;
	
			//		ここまで（床画像の位置を作成）
	
			//		2.発射台画像の位置を作成
			this.sceneShapes [this.numShape] = new PhysicsShape (
				new Vector2 (this.screenWidth / 2, 100 * this.screenScale)
			);
			this.numShape++;
			//		ここまで（発射台画像の位置を作成）
			//
			//		3.大砲周りの位置を作成
			//			3-1.支え部分
	
			float r = 55;// 支点の半径
			// Index 2 holds this 55-radius circle; AddBaseBody uses it for the first cannon piece,
			// not for the stand circles.
			this.sceneShapes [this.numShape++] =
				new PhysicsShape (r * this.standScale * this.screenScale);
	
			//			3-2.底面部分
			Vector2[] points;
			points = new Vector2[] {
				new Vector2 (110f, 45f),
				new Vector2 (110f, 65f),
				new Vector2 (930f, 65f),
				new Vector2 (930f, 45f)
			};
			// Index 3 is this bar polygon spanning x 110 to 930, used for the second cannon piece
			// in AddBaseBody.
			this.sceneShapes [this.numShape++] = 
				this.makePhysicsShape (points, this.standScale);
	
			//			3-3.蓋部分
			r = 10;// 支点の半径
			// Index 4 is this 10-radius circle; all eight arc bodies and both end bodies of the
			// stand in AddBaseBody are built from it.
			this.sceneShapes [this.numShape++] =
				new PhysicsShape (r * this.standScale * this.screenScale);
			//		ここまで（大砲周りの位置を作成）
	
	
	
	
			//		4.ItemImage部分
			//			UFO1
			int it = 0;
	
			// Item polygons are in the item image's pixel space and go through makePhysicsShape
			// with that item's itemScales entry; itemShapeIndexes records only the first shape of
			// each item.
			points = new Vector2[] {
				new Vector2 (4, 4),
				new Vector2 (4, 157),
				new Vector2 (395, 157),
				new Vector2 (395, 4)
			};
			this.sceneShapes [this.numShape] =
				this.makePhysicsShape (points, this.itemScales [it]);
			this.itemShapeIndexes [it++] = this.numShape++;
	
			//			UFO1-2デコイ
			points = new Vector2[] {
				new Vector2 (13, 6),
				new Vector2 (13, 176),
				new Vector2 (396, 176),
				new Vector2 (396, 6)
			};
			this.sceneShapes [this.numShape] =
				this.makePhysicsShape (points, this.itemScales [it]);
			this.itemShapeIndexes [it++] = this.numShape++;
	
			//			RIDERS
			points = new Vector2[] {
				new Vector2 (61, 277),
				new Vector2 (16, 368),
				new Vector2 (11, 477),
				new Vector2 (233, 493),
				new Vector2 (223, 368),
				new Vector2 (193, 284)
			};
			this.sceneShapes [this.numShape] =
				this.makePhysicsShape (points, this.itemScales [it]);
			// No it++ here: the next two polygons share item 2's scale and must follow this one
			// directly, because AddItemBody reaches them as itemShapeIndexes[2] + 1 and + 2.
			this.itemShapeIndexes [it] = this.numShape++;
	
			//			RIDERS付属
			points = new Vector2[] {
				new Vector2 (82, 116),
				new Vector2 (41, 198),
				new Vector2 (61, 277),
				new Vector2 (193, 284),
				new Vector2 (223, 195),
				new Vector2 (192, 125)
			};
			this.sceneShapes [this.numShape++] =
				this.makePhysicsShape (points, this.itemScales [it]);
			points = new Vector2[] {
				new Vector2 (105, 1),
				new Vector2 (89, 118),
				new Vector2 (182, 127),
				new Vector2 (170, 5)
			};
			this.sceneShapes [this.numShape++] =
				this.makePhysicsShape (points, this.itemScales [it]);
			// Moves on to item 3 only after all three item-2 shapes are stored.
			it++;
	
			//			TORRIFEN
			points = new Vector2[] {
				new Vector2 (10, 214),
				new Vector2 (55, 471),
				new Vector2 (374, 397),
				new Vector2 (307, 295)
			};
			this.sceneShapes [this.numShape] =
				this.makePhysicsShape (points, this.itemScales [it]);
			// Item 3 owns four consecutive shapes; AddItemBody case 3 addresses them as
			// itemShapeIndexes[3] plus 0 to 3, so their order here decides which placement offset
			// each one gets.
			this.itemShapeIndexes [it] = this.numShape++;
	
			//			RODY付属
			points = new Vector2[] {
				new Vector2 (191, 439),
				new Vector2 (281, 498),
				new Vector2 (374, 397),
			};
			this.sceneShapes [this.numShape++] =
				this.makePhysicsShape (points, this.itemScales [it]);
			points = new Vector2[] {
				new Vector2 (198, 117),
				new Vector2 (155, 185),
				new Vector2 (173, 261),
				new Vector2 (307, 295),
				new Vector2 (379, 212),
				new Vector2 (351, 141),
			};
			this.sceneShapes [this.numShape++] =
				this.makePhysicsShape (points, this.itemScales [it]);
			points = new Vector2[] {
				new Vector2 (180, 6),
				new Vector2 (198, 117),
				new Vector2 (281, 132),
				new Vector2 (241, 8),
			};
			this.sceneShapes [this.numShape++] =
				this.makePhysicsShape (points, this.itemScales [it]);
			it++;
	
	
			// Restarts the item counter for the trigger shapes, one per item, kept in
			// itemTriggerShapeIndexes and turned into trigger bodies in AddBaseBody.
			it = 0;
			//			ItemImage的な
	
			Vector2 pos;
			// Items 0 and 1 get a shape built from a single Vector2 rather than a point list,
			// multiplied by both screenScale and the item scale.
			pos = new Vector2 (180, 70);
			this.sceneShapes [this.numShape] =
				new PhysicsShape (pos
				                  * this.screenScale
				                  * itemScales [it]
				);
			this.itemTriggerShapeIndexes [it++] = this.numShape++;
	
			pos = new Vector2 (185, 78);
			this.sceneShapes [this.numShape] =
				new PhysicsShape (pos
				                  * this.screenScale
				                  * itemScales [it]
				);
			this.itemTriggerShapeIndexes [it++] = this.numShape++;
	
			points = new Vector2[] {
				new Vector2 (96, 1),
				new Vector2 (4, 487),
				new Vector2 (234, 496),
				new Vector2 (174, 6)
			};			
			this.sceneShapes [this.numShape] =
				this.makePhysicsShape (points, this.itemScales [it]);
			// Only the two polygon triggers, for items 2 and 3, get hint set to 1.
			this.sceneShapes [this.numShape].hint = 1;
			this.itemTriggerShapeIndexes [it++] = this.numShape++;
	
			points = new Vector2[] {
				new Vector2 (190, 1),
				new Vector2 (2, 226),
				new Vector2 (48, 468),
				new Vector2 (277, 498),
				new Vector2 (369, 393),
				new Vector2 (244, 9)
			};
			this.sceneShapes [this.numShape] =
				this.makePhysicsShape (points, this.itemScales [it]);
			this.sceneShapes [this.numShape].hint = 1;
			this.itemTriggerShapeIndexes [it++] = this.numShape++;
	
	
			// Bodies are created only after every shape exists, since AddBaseBody indexes
			// sceneShapes and itemTriggerShapeIndexes directly.
			this.AddBaseBody ();
			this.SetStartParam ();
		}
	
	
		public override void SetStartParam ()
		{
			// Items 0 and 1 are typed Normal and items 2 and 3 Torrifen; the Torrifen list then
			// queues items 2 and 3 three times each in alternation.
			this.itemTypeList.Add (0, ItemType.Normal);
			this.itemTypeList.Add (1, ItemType.Normal);
			this.itemTypeList.Add (2, ItemType.Torrifen);
			this.itemTypeList.Add (3, ItemType.Torrifen);
			this.itemTorrifenList.Add (2);
			this.itemTorrifenList.Add (3);
			this.itemTorrifenList.Add (2);
			this.itemTorrifenList.Add (3);
			this.itemTorrifenList.Add (2);
			this.itemTorrifenList.Add (3);
	
			this.timeLimit = Util.sec (30);
			// The period is timeLimit less Util.sec(20), split over the list count, which is 6
			// here, so each queued entry gets one sixth of that gap.
			this.torrifenPeriod =
				(this.timeLimit - Util.sec (20)) / this.itemTorrifenList.Count;
			this.isTorrifenAppear = true;
	
			// The first item is chosen at time 0, once the lists and timing above are set.
			this.SetNextItem (0);
		}
	
		/// <summary>
		/// Bodies are created in a fixed order: floor, launcher, the per-item trigger bodies, the
		/// ten stand circles, then the two cannon pieces; numBody rises by one per body and each
		/// index is stored as it is handed out.
		/// </summary>
		public override void AddBaseBody ()
		{
			//		ここから物体の剛体を作って、配置する
	
			//		1.床の位置番地を作る
	
			//			ここから（床の剛体を作る）
			this.sceneBodies [this.numBody] =
				new PhysicsBody (this.sceneShapes [0], 10e36f);
			// A mass of 10e36 (1e37) keeps collisions from noticeably moving the floor, which sits
			// half a screen height below the origin.
			this.sceneBodies [this.numBody].position =
				new Vector2 (0f, -this.screenHeight / 2) * this.screenScale;
			this.sceneBodies [this.numBody].rotation = 0f;
			this.sceneBodies [this.numBody].shapeIndex = 0;
			this.sceneBodies [this.numBody].groupFilter = 1;
			this.numBody++;
			//			ここまで（床の剛体を作る）
			//			ここから（発射台の画像の剛体を作る）
			this.sceneBodies [this.numBody] =
				new PhysicsBody (this.sceneShapes [1], 1.0f);
			// The launcher is a trigger in group 2 placed a full screen height above the origin;
			// triggerIndex is then set to its index, numBody - 1 right after the increment.
			this.sceneBodies [this.numBody].position =
				new Vector2 (0f, this.screenHeight) * this.screenScale;
			this.sceneBodies [this.numBody].rotation = 0f;
			this.sceneBodies [this.numBody].shapeIndex = 1;
			this.sceneBodies [this.numBody].groupFilter = 2;
			//		半径無限だから、triggerでも問題なし？
			this.sceneBodies [this.numBody].SetBodyTrigger ();
			this.numBody++;
			//			ここまで（発射台の画像の剛体を作る）
	
			//		次のアイテムを入れておく用のTriggerばこを設置
			this.triggerIndex = this.numBody - 1;
			
			//			ここから（発射台の画像の次のアイテムを格納してくれるbodyを作る。箱）
			for (int i = 0; i < this.itemNumber; i++) {
				// One trigger body per item, all at the origin, built from that item's trigger
				// shape; itemTriggerBodyIndexes maps item i to its body index.
				this.sceneBodies [this.numBody] =
					new PhysicsBody (
						this.sceneShapes [itemTriggerShapeIndexes [i]], 1.0f);
	
				this.sceneBodies [this.numBody].position = new Vector2 (0, 0);
				this.sceneBodies [this.numBody].rotation = 0f;
				this.sceneBodies [this.numBody].shapeIndex = 
					(uint)this.itemTriggerShapeIndexes [i];
				this.sceneBodies [this.numBody].SetBodyTrigger ();
				this.itemTriggerBodyIndexes [i] = this.numBody++;
			}
			//			ここまで（発射台の画像の次のアイテムを格納してくれるbodyを作る。箱）
			//		大砲は独立して動くようにして、ジョイントで大砲と発射台を動かす
			//		発射台の位置番地
			uint[] standBodies = new uint[10];
			// n counts filled slots of standBodies, which holds exactly 8 arc bodies plus 2 end
			// bodies.
			int n = 0;
			
			//		1.大砲の支え部分
			for (int i = 0; i < 8; i++) {
				// The first pair (i = 0 and 1), nearest the bottom of the arc, weighs 40; the
				// other six weigh 10.
				float mass = 10;
				if (i == 0 || i == 1) {
					mass = 40;
				}
				// Pairs are mirrored about straight down: even i adds and odd i subtracts pi/40 +
				// pi/10 * floor(i/2). For i = 0 that gives about (11.8, 32.5); for i = 7 the angle
				// is -pi/2 - 13pi/40, giving about (-127.9, 103.6).
				double rad = -Math.PI / 2;
				if ((i + 1) % 2 == 0) {
					rad -= (Math.PI / 40)
						+ (Math.PI / 10)
						 * (float)Math.Floor ((float)i / 2);
				} else {
					rad += (Math.PI / 40)
						+ (Math.PI / 10)
						 * (float)Math.Floor ((float)i / 2);
				}
				// Points lie on a radius-150 circle centred at (0, 182) in unscaled units and are
				// scaled by screenScale only when stored.
				Vector2 circlePosition = new Vector2 (
                    150.0f * (float)Math.Cos (rad),
					150.0f * (float)Math.Sin (rad) + 182.0f
				);
				this.sceneBodies [this.numBody] =
					new PhysicsBody (this.sceneShapes [4], mass);
				this.sceneBodies [this.numBody].position =
					circlePosition * this.screenScale;
				this.sceneBodies [this.numBody].rotation = 0f;
				this.sceneBodies [this.numBody].shapeIndex = 4;
				this.sceneBodies [this.numBody].groupFilter = 1;
				standBodies [n++] = (uint)this.numBody++;
			}
	
			//			2.大砲の蓋部分
			for (int i = 0; i < 2; i++) {
				// Two end circles of mass 10, each offset from the body two slots back: at i = 0
				// that is the i = 6 arc body, at i = 1 the i = 7 arc body.
				this.sceneBodies [this.numBody] =
					new PhysicsBody (this.sceneShapes [4],       10);
				this.sceneBodies [this.numBody].position =
					this.sceneBodies [this.numBody - 2].position;
				// The copied positions are already scaled, so the offsets are scaled too: i = 0
				// moves 200 right and 35 up, i = 1 moves 200 left and 20 up, since Y is reduced by
				// -35 or -20.
				this.sceneBodies [this.numBody].position.X +=
					200 * this.screenScale * (i == 0 ? 1 : -1);
				this.sceneBodies [this.numBody].position.Y -=
					(-35 + (i == 0 ? 0.0f : 15.0f)) * this.screenScale;
				this.sceneBodies [this.numBody].rotation = 0f;
				this.sceneBodies [this.numBody].shapeIndex = 4;
				this.sceneBodies [this.numBody].groupFilter = 1;
				standBodies [n + i] = (uint)this.numBody++;
			}
			// n becomes 10, the full length of standBodies, and is passed as the merge count.
			n += 2;

				
			// 集合図形として作ったら、複雑すぎてジョイントによる制約が上手く動かなかった。ボディを統合することにする。
			Vector2 position =
				this.sceneBodies [standBodies [0]].position;
			// position is taken from an already-scaled body, so position2 is not multiplied by
			// screenScale again, unlike the cannon merge below.
			Vector2 position2 =
				new Vector2 (0, position.Y);
			
			// "position2.X = 0f" meaning "the base body got the user defined position"
			PhysicsBody.MergeBodyWithPos (
				this.sceneBodies,
				standBodies,
                (uint)n,
				this.sceneShapes,
				this.compoundMap,
				position2
			);
				
			
			
			// After the merge the code treats standBodies[0] as the whole stand and moves it to X
			// = 0, 42 units above -screenHeight / 2, then scales it.
			float standPositonY = 
				-this.screenHeight / 2 + 42f;
			this.sceneBodies [(int)standBodies [0]].position =
				new Vector2 (0f, standPositonY)
					* this.screenScale;
	
			//			大砲周りの物体を作る

			// set "Cannon" Body out of unify for using when adding the joint (connect with the stand)
			Vector2 posCannon = new Vector2 (
				this.sceneBodies [(int)standBodies [0]].position.X / screenScale,
				this.sceneBodies [(int)standBodies [0]].position.Y / screenScale + 180 * standScale
			);
			
			// posCannon above converts the stand position back to unscaled units and raises it by
			// 180 * standScale; with standScale 1 it is (0, -screenHeight / 2 + 222).
			uint n2 = 0;
			// The first piece uses shape 2 at offset (-410.5, 58.5) from posCannon; both cannon
			// pieces use groupFilter uint.MaxValue rather than the stand's group 1.
			Vector2 position3 = new Vector2 (
				posCannon.X - 410.5f * standScale, 
				posCannon.Y +  58.5f * standScale
			);
			this.sceneBodies [this.numBody] = 
				new PhysicsBody (this.sceneShapes [2], 10);
			this.sceneBodies [this.numBody].position =
				position3 * this.screenScale;
			this.sceneBodies [this.numBody].rotation = 0f;
			this.sceneBodies [this.numBody].shapeIndex = 2;
			this.sceneBodies [this.numBody].groupFilter = uint.MaxValue;
			uint positionInt = (uint)this.numBody++;
			n2++;
			
			// The second piece uses shape 3 at offset (54.5, 58.5) and is created right after the
			// first, so the two body indexes are consecutive.
			Vector2 position4 = new Vector2 (
				posCannon.X  +  54.5f * standScale, 
				posCannon.Y  +  58.5f * standScale
			);
			this.sceneBodies [this.numBody] = 
				new PhysicsBody (this.sceneShapes [3], 10);
			this.sceneBodies [this.numBody].position =
				position4 * this.screenScale;
			this.sceneBodies [this.numBody].rotation = 0f;
			this.sceneBodies [this.numBody].shapeIndex = 3;
			this.sceneBodies [this.numBody].groupFilter = uint.MaxValue;
			this.numBody++;
			n2++;
			// bodyNumbers2 depends on that adjacency: it lists positionInt and positionInt + 1.
			uint[] bodyNumbers2 = new uint[n2];
			for(int i=0;i<n2;i++){
				bodyNumbers2[i] = positionInt + (uint)i;
			}

			// "position2.X = posCannon.X" meaning "the cannon body got the user defined position"
			Vector2 position2XC = new Vector2 (posCannon.X, posCannon.Y + 0f*standScale);
			// posCannon is unscaled, so it is multiplied by screenScale here; after the merge the
			// cannon is addressed as positionInt.
			PhysicsBody.MergeBodyWithPos (
				this.sceneBodies,
				bodyNumbers2,
				n2,
				this.sceneShapes,
				this.compoundMap,
				position2XC * this.screenScale
			);

			//			ジョイントを作る順番的には大砲の部分に入れた方が早い
			PhysicsBody body1 = this.sceneBodies [(int)positionInt];
			PhysicsBody body2 =
				this.sceneBodies [(int)standBodies [0]];
			// The joint anchor is body1.position as it stands after the merge, so the merge must
			// run before this line.
			this.sceneJoints [this.numJoint] =
				new PhysicsJoint (body1, body2, body1.position,
			                  positionInt, standBodies [0]);
			this.sceneJoints [this.numJoint].axis1Lim = new Vector2 (1, 0);
			this.sceneJoints [this.numJoint].axis2Lim = new Vector2 (0, 1);
			this.sceneJoints [this.numJoint].angleLim = 1.0f;
			this.numJoint++;
	
			// This image becomes a drop item bound to the cannon body positionInt, not to
			// standBodies[0], and is registered with AddDropItem like the items dropped later.
			ImageAsset objImage =
			Stage.imageAssetManager.FindImage ("game_stage1_dodai.png");
			PhysicsDropItem objBody = new PhysicsDropItem (this.standScale, 0, 0, 0, 0);
			objBody.Image = objImage;
			objBody.SetSize (objImage.Width, objImage.Height);
			objBody.FrameCount = 1;
			objBody.FrameWidth = objImage.Width;
			objBody.FrameHeight = objImage.Height;
			objBody.PivotType = PivotType.MiddleCenter;
			objBody.isFirstCollision = true;
			objBody.bodyNumbers.Add ((int)positionInt);
			this.AddDropItem (objBody);
		}
		
		/// <summary>
		/// Each numbered case scales its piece offsets from touchUpPoint by the item's itemScales
		/// entry, gives every body newFilter with picking off, merges the pieces at touchUpPoint *
		/// screenScale, and stores their body indexes on the drop item.
		/// </summary>
		public override void AddItemBody (
			Vector2 touchUpPoint,
			int time,
			float scale)
		{
			PhysicsDropItem drop;
			uint[] bodyNumbers;
			Vector2 positon;
			switch (this.currentItem) {
			//			UFO1
			case 0:
				// One body of mass 16 placed (4, 4) item-scaled units from touchUpPoint; with an
				// item scale of 0.5 that is (2, 2) before screenScale.
				bodyNumbers = new uint[1];
				positon = new Vector2 (
				touchUpPoint.X + 4 * this.itemScales [this.currentItem],
				touchUpPoint.Y + 4 * this.itemScales [this.currentItem]
				);
				this.sceneBodies [this.numBody] =
					new PhysicsBody (
						this.sceneShapes
							[this.itemShapeIndexes [this.currentItem]],
						16.0f);
				this.sceneBodies [this.numBody].position =
					positon * this.screenScale;
				this.sceneBodies [this.numBody].rotation = 0f;
				this.sceneBodies [this.numBody].shapeIndex =
					(uint)this.itemShapeIndexes [this.currentItem];
				this.sceneBodies [this.numBody].groupFilter = this.newFilter;
				this.sceneBodies [this.numBody].picking = false;
				bodyNumbers [0] = (uint)this.numBody++;
				PhysicsBody.MergeBodyWithPos (
				this.sceneBodies,
				bodyNumbers,
				(uint)bodyNumbers.Length,
				this.sceneShapes,
				this.compoundMap,
				touchUpPoint * this.screenScale
				);
	
				drop = this.CreateDropItem (
			this.itemImages [this.currentItem],
			this.itemScales [this.currentItem],
			this.itemScores [this.currentItem],
			1,
			0,
			0,
			1,
			time);
				foreach (uint n in bodyNumbers) {
					drop.bodyNumbers.Add ((int)n);
				}
	
				break;
	
				//			UFO2
			case 1:
				bodyNumbers = new uint[1];
				// Same as item 0 but with offset (13, -2.5).
				positon = new Vector2 (
				touchUpPoint.X + 13 * this.itemScales [this.currentItem],
				touchUpPoint.Y - 2.5f * this.itemScales [this.currentItem]
				);
				this.sceneBodies [this.numBody] =
					new PhysicsBody (
						this.sceneShapes
							[this.itemShapeIndexes [this.currentItem]],
						16.0f);
				this.sceneBodies [this.numBody].position =
					positon * this.screenScale;
				this.sceneBodies [this.numBody].rotation = 0f;
				this.sceneBodies [this.numBody].shapeIndex =
					(uint)this.itemShapeIndexes [this.currentItem];
				this.sceneBodies [this.numBody].groupFilter = this.newFilter;
				this.sceneBodies [this.numBody].picking = false;
				bodyNumbers [0] = (uint)this.numBody++;
				PhysicsBody.MergeBodyWithPos (
				this.sceneBodies,
				bodyNumbers,
				(uint)bodyNumbers.Length,
				this.sceneShapes,
				this.compoundMap,
				touchUpPoint * this.screenScale
				);
	
				drop = this.CreateDropItem (
			this.itemImages [this.currentItem],
			this.itemScales [this.currentItem],
			this.itemScores [this.currentItem],
			1,
			0,
			0,
			1,
			time);
				foreach (uint n in bodyNumbers) {
					drop.bodyNumbers.Add ((int)n);
				}
	
				break;
			case 2:
				// Three bodies of mass 5.3, one per consecutive item-2 shape, at offsets (1.5,
				// -127.5), (11, 51) and (15.5, 187.5) in item-scaled units.
				bodyNumbers = new uint[3];
				positon = new Vector2 (
				touchUpPoint.X + 1.5f * this.itemScales [this.currentItem],
				touchUpPoint.Y - 127.5f * this.itemScales [this.currentItem]
				);
				this.sceneBodies [this.numBody] =
					new PhysicsBody (
						this.sceneShapes
							[this.itemShapeIndexes [this.currentItem]],
						5.3f);
				this.sceneBodies [this.numBody].position =
					positon * this.screenScale;
				this.sceneBodies [this.numBody].rotation = 0f;
				this.sceneBodies [this.numBody].shapeIndex =
					(uint)this.itemShapeIndexes [this.currentItem];
				this.sceneBodies [this.numBody].groupFilter = this.newFilter;
				this.sceneBodies [this.numBody].picking = false;
				bodyNumbers [0] = (uint)this.numBody++;
	
				// positon is reused: only its fields are rewritten before each further piece.
				positon.X = touchUpPoint.X + 
					11 * this.itemScales [this.currentItem];
				positon.Y = touchUpPoint.Y + 
					51 * this.itemScales [this.currentItem];
				this.sceneBodies [this.numBody] =
					new PhysicsBody (
						this.sceneShapes
							[this.itemShapeIndexes [this.currentItem] + 1],
						5.3f);
				this.sceneBodies [this.numBody].position =
					positon * this.screenScale;
				this.sceneBodies [this.numBody].rotation = 0f;
				this.sceneBodies [this.numBody].shapeIndex =
					(uint)(this.itemShapeIndexes [this.currentItem] + 1);
				this.sceneBodies [this.numBody].groupFilter = this.newFilter;
				this.sceneBodies [this.numBody].picking = false;
				bodyNumbers [1] = (uint)this.numBody++;
	
				positon.X = touchUpPoint.X + 
					15.5f * this.itemScales [this.currentItem];
				positon.Y = touchUpPoint.Y + 
					187.5f * this.itemScales [this.currentItem];
				this.sceneBodies [this.numBody] =
					new PhysicsBody (
						this.sceneShapes
							[this.itemShapeIndexes [this.currentItem] + 2],
						5.3f);
				this.sceneBodies [this.numBody].position =
					positon * this.screenScale;
				this.sceneBodies [this.numBody].rotation = 0f;
				this.sceneBodies [this.numBody].shapeIndex =
					(uint)(this.itemShapeIndexes [this.currentItem] + 2);
				this.sceneBodies [this.numBody].groupFilter = this.newFilter;
				this.sceneBodies [this.numBody].picking = false;
				bodyNumbers [2] = (uint)this.numBody++;
				PhysicsBody.MergeBodyWithPos (
				this.sceneBodies,
				bodyNumbers,
				(uint)bodyNumbers.Length,
				this.sceneShapes,
				this.compoundMap,
				touchUpPoint * this.screenScale
				);
	
				// Items 2 and 3 pass 0 in the seventh CreateDropItem argument where items 0 and 1
				// pass 1.
				drop = this.CreateDropItem (
			this.itemImages [this.currentItem],
			this.itemScales [this.currentItem],
			this.itemScores [this.currentItem],
			1,
			0,
			0,
			0,
			time);
				foreach (uint n in bodyNumbers) {
					drop.bodyNumbers.Add ((int)n);
				}
	
				break;
			
			case 3:
				// Four bodies of mass 5 from the four consecutive item-3 shapes, at offsets (-5.5,
				// -94), (90, -194.5), (68.5, 48.5) and (33, 184.5).
				bodyNumbers = new uint[4];
				positon = new Vector2 (
				touchUpPoint.X - 5.5f * this.itemScales [this.currentItem],
				touchUpPoint.Y - 94f * this.itemScales [this.currentItem]
				);
				this.sceneBodies [this.numBody] =
				new PhysicsBody (
					this.sceneShapes
						[this.itemShapeIndexes [this.currentItem]],
					5);
				this.sceneBodies [this.numBody].position =
				positon * this.screenScale;
				this.sceneBodies [this.numBody].rotation = 0f;
				this.sceneBodies [this.numBody].shapeIndex =
				(uint)this.itemShapeIndexes [this.currentItem];
				this.sceneBodies [this.numBody].groupFilter = this.newFilter;
				this.sceneBodies [this.numBody].picking = false;
				bodyNumbers [0] = (uint)this.numBody++;
	
				positon.X = touchUpPoint.X +
					90 * this.itemScales [this.currentItem];
				positon.Y = touchUpPoint.Y -
					194.5f * this.itemScales [this.currentItem];
				this.sceneBodies [this.numBody] =
				new PhysicsBody (
					this.sceneShapes
					[this.itemShapeIndexes [this.currentItem] + 1],
					5);
				this.sceneBodies [this.numBody].position =
				positon * this.screenScale;
				this.sceneBodies [this.numBody].rotation = 0f;
				this.sceneBodies [this.numBody].shapeIndex =
				(uint)(this.itemShapeIndexes [this.currentItem] + 1);
				this.sceneBodies [this.numBody].groupFilter = this.newFilter;
				this.sceneBodies [this.numBody].picking = false;
				bodyNumbers [1] = (uint)this.numBody++;
	
				positon.X = touchUpPoint.X +
					68.5f * this.itemScales [this.currentItem];
				positon.Y = touchUpPoint.Y +
					48.5f * this.itemScales [this.currentItem];
				this.sceneBodies [this.numBody] =
				new PhysicsBody (
					this.sceneShapes
					[this.itemShapeIndexes [this.currentItem] + 2],
					5);
				this.sceneBodies [this.numBody].position =
				positon * this.screenScale;
				this.sceneBodies [this.numBody].rotation = 0f;
				this.sceneBodies [this.numBody].shapeIndex =
				(uint)(this.itemShapeIndexes [this.currentItem] + 2);
				this.sceneBodies [this.numBody].groupFilter = this.newFilter;
				this.sceneBodies [this.numBody].picking = false;
				bodyNumbers [2] = (uint)this.numBody++;
	
				positon.X = touchUpPoint.X +
					33f * this.itemScales [this.currentItem];
				positon.Y = touchUpPoint.Y +
					184.5f * this.itemScales [this.currentItem];
				this.sceneBodies [this.numBody] =
				new PhysicsBody (
					this.sceneShapes
					[this.itemShapeIndexes [this.currentItem] + 3],
					5);
				this.sceneBodies [this.numBody].position =
				positon * this.screenScale;
				this.sceneBodies [this.numBody].rotation = 0f;
				this.sceneBodies [this.numBody].shapeIndex =
				(uint)(this.itemShapeIndexes [this.currentItem] + 3);
				this.sceneBodies [this.numBody].groupFilter = this.newFilter;
				this.sceneBodies [this.numBody].picking = false;
				bodyNumbers [3] = (uint)this.numBody++;
				PhysicsBody.MergeBodyWithPos (
				this.sceneBodies,
				bodyNumbers,
				(uint)bodyNumbers.Length,
				this.sceneShapes,
				this.compoundMap,
				touchUpPoint * this.screenScale
				);
	
				drop = this.CreateDropItem (
			this.itemImages [this.currentItem],
			this.itemScales [this.currentItem],
			this.itemScores [this.currentItem],
			1,
			0,
			0,
			0,
			time);
				foreach (uint n in bodyNumbers) {
					drop.bodyNumbers.Add ((int)n);
				}

				break;

			// Any other currentItem yields a drop item with no bodies, which still goes through
			// AddDropItem and the score addition below.
			default :
					drop = new PhysicsDropItem(0, 0, 0, 0, 0);
					break;
			}
			this.AddDropItem (drop);
			// Score is added when the item is placed, from the value the drop item was created
			// with.
			score += drop.ItemScore;
			this.SetNextItem(time);			// sets next item before actual dropping it.
		}
	}
}
