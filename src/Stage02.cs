/*
 * Builds one playable physics stage and places dropped items into it. The constructor sets the
 * item count and then calls InitScene. InitScene loads four item images, derives their scales,
 * scores and rates, and fills sceneShapes in a fixed order. It then calls AddBaseBody, which turns
 * those shapes into bodies, merges them into compound groups and joins the groups. Last it calls
 * SetStartParam, which fills the item type lists and the time values. At play time, each
 * AddItemBody call builds bodies for the current item at the touch point, merges them into one
 * drop item, adds its score and moves on to the next item.
 */
using System;
using Sce.PlayStation.Core;
using Sce.PlayStation.HighLevel.Physics2D;



//物理シーンのシェイプ宣言

namespace Torrifen
{
	/// <summary>
	/// Fills the shape, body and joint arrays held by Stage through the running counters numShape,
	/// numBody and numJoint. Later code finds entries by the index they had when created, so the
	/// creation order matters.
	/// </summary>
	public class Stage02 : Stage
	{
		//physicsシーンのコンストラクタ
		public Stage02 (GameScene scene, float scale, ImageAssetManager manager, int p) : base (scene, scale, manager, p)
		{
			// Set before InitScene runs, because the scale loop in InitScene and the trigger-body
			// loop in AddBaseBody both use itemNumber as their bound.
			itemNumber = 4;
			// Builds the whole stage at construction time, so the object is ready to play once the
			// constructor returns.
			InitScene ();
		}

		//physicsシーンのデストラクタ
		~Stage02 ()
		{
		}

		//シーン中のオブジェクトを解放
		public override void ReleaseScene ()
		{
			// Holds no extra resources of its own and leaves all release work to Stage.
			base.ReleaseScene ();
		}

		//シーンの初期化
		public override void InitScene ()
		{
			// Called before anything is written, so the base class's own setup comes ahead of this
			// stage's shapes and bodies.
			base.InitScene ();

			//シーン名と、使用する画像の代入
			sceneName = "Stage02";
			// The array index is the item number used by every other per-item array and by
			// currentItem in AddItemBody; four images match itemNumber = 4.
			itemImages [0] = imageAssetManager.FindImage ("game_stage2_01.png");
			itemImages [1] = imageAssetManager.FindImage ("game_stage2_02.png");
			itemImages [2] = imageAssetManager.FindImage ("game_stage2_03.png");
			itemImages [3] = imageAssetManager.FindImage ("game_stage2_04.png");

			//アイテムのスケール決定
			for (int i = 0; i < itemNumber; i++) {
				// The larger of width and height sets the scale, so the longer side of every item
				// image maps to Util.itemWidth.
				int width = itemImages [i].Width;
				int height = itemImages [i].Height;

				//スケールが1すなわち160ピクセルになるよう設定
				int maxWHvalue = width > height ? width : height;
				// Example: for a 320×200 image, maxWHvalue is 320, so the scale is Util.itemWidth
				// / 320.
				itemScales [i] = Util.itemWidth / maxWHvalue;
			}
			// Items 2 and 3 are the ones SetStartParam marks as ItemType.Torrifen, and they get
			// the extra Util.torrifenScale factor on top of the fit-to-width scale.
			itemScales [2] *= Util.torrifenScale;
			itemScales [3] *= Util.torrifenScale;

			// Scales the stand outlines (shapes 2–8), the size of shape 9, and all the stand and
			// group offsets in AddBaseBody. Changing it resizes all of them together.
			standScale = 1.0f;

			//アイテムによって得られるスコアの決定
			itemScores [0] = 10;
			itemScores [1] = 10;
			itemScores [2] = 50;
			itemScores [3] = 50;

			// One value per item index; the values rise in order and end at 100.
			itemRates [0] = 40;
			itemRates [1] = 80;
			itemRates [2] = 90;
			itemRates [3] = 100;

			//サウンドマネージャのインスタンス
			soundManager = new SoundManager (2);

			//---BODYとJOINTを作成(画面上での位置、重さ、角度、画像番号、画像位置)
			//(1)ボール
			Vector2 startCenter = new Vector2 (screenWidth / 2, 35);
			// Must become shape 0. AddBaseBody reads shapes 0 to 9 by literal index, so these
			// first ten shapes must be added in this order, starting from an empty array. The
			// vector gives the shape's extent; the body's position is set in AddBaseBody.
			sceneShapes [numShape++] = new PhysicsShape (startCenter * screenScale);

			//(2)高台
			Vector2 platformPos = new Vector2 (screenWidth / 2, 100 * screenScale);
			// Shape 1, used by the top-of-screen trigger body.
			sceneShapes [numShape++] = new PhysicsShape (platformPos);

			//(3)両手台
			Vector2[] holdPos;

			// Shapes 2 to 8 are seven outlines built from the point lists at standScale. Each
			// outline starts at the point where the previous one ended, for example (103,29) and
			// (254,50), so together they form one chain running from x = 1 to x = 930.
			holdPos = new Vector2[3];
			holdPos [0] = new Vector2 (1, 56);
			holdPos [1] = new Vector2 (26, 19);
			holdPos [2] = new Vector2 (103, 29);
			sceneShapes [numShape++] = makePhysicsShape (holdPos, standScale);

			holdPos = new Vector2[3];
			holdPos [0] = new Vector2 (103, 29);
			holdPos [1] = new Vector2 (166, 18);
			holdPos [2] = new Vector2 (254, 50);
			sceneShapes [numShape++] = makePhysicsShape (holdPos, standScale);

			holdPos = new Vector2[3];
			holdPos [0] = new Vector2 (254, 50);
			holdPos [1] = new Vector2 (429, 29);
			holdPos [2] = new Vector2 (430, 118);
			sceneShapes [numShape++] = makePhysicsShape (holdPos, standScale);

			holdPos = new Vector2[4];
			holdPos [0] = new Vector2 (430, 118);	
			holdPos [1] = new Vector2 (469, 86);	
			holdPos [2] = new Vector2 (508, 93);	
			holdPos [3] = new Vector2 (540, 119);
			sceneShapes [numShape++] = makePhysicsShape (holdPos, standScale);

			holdPos = new Vector2[3];
			holdPos [0] = new Vector2 (540, 119);
			holdPos [1] = new Vector2 (534, 21);
			holdPos [2] = new Vector2 (603, 46);
			sceneShapes [numShape++] = makePhysicsShape (holdPos, standScale);

			holdPos = new Vector2[3];
			holdPos [0] = new Vector2 (603, 46);
			holdPos [1] = new Vector2 (649, 17);
			holdPos [2] = new Vector2 (730, 28);
			sceneShapes [numShape++] = makePhysicsShape (holdPos, standScale);

			holdPos = new Vector2[3];
			holdPos [0] = new Vector2 (730, 28);
			holdPos [1] = new Vector2 (822, 1);
			holdPos [2] = new Vector2 (930, 25);
			sceneShapes [numShape++] = makePhysicsShape (holdPos, standScale);

			// Shape 9 is built from one size value, 10 × standScale × screenScale. All ten bodies
			// of the merged group in AddBaseBody are made from it.
			float holdingSize = 10;
			sceneShapes [numShape++] = new PhysicsShape (holdingSize * standScale * screenScale);

			//(4)粒入り口
			int switchNumber = 0;

			//(4-1)スタート地点
			holdPos = new Vector2[4];
			// From here on, switchNumber is the item index. itemShapeIndexes[item] records the
			// first shape of that item. AddItemBody reads itemShapeIndexes[item] + k, so each
			// item's shapes must stay next to each other in this order.
			holdPos [0] = new Vector2 (5, 18);
			holdPos [1] = new Vector2 (5, 172);
			holdPos [2] = new Vector2 (396, 172);
			holdPos [3] = new Vector2 (396, 18);
			// Item 0 uses one shape, matching the single body built in case 0 of AddItemBody.
			sceneShapes [numShape] = makePhysicsShape (holdPos, itemScales [switchNumber]);
			itemShapeIndexes [switchNumber] = numShape++;
			switchNumber++;

			//左右の壁
			holdPos = new Vector2[4];
			holdPos [0] = new Vector2 (3, 13);
			holdPos [1] = new Vector2 (3, 266);
			holdPos [2] = new Vector2 (494, 266);
			holdPos [3] = new Vector2 (494, 13);
			// Item 1 also uses one shape.
			sceneShapes [numShape] = makePhysicsShape (holdPos, itemScales [switchNumber]);
			itemShapeIndexes [switchNumber] = numShape++;
			switchNumber++;

			//(4-2)台1
			holdPos = new Vector2[6];
			holdPos [0] = new Vector2 (54, 270);
			holdPos [1] = new Vector2 (20, 331);
			holdPos [2] = new Vector2 (11, 483);
			holdPos [3] = new Vector2 (254, 493);
			holdPos [4] = new Vector2 (237, 348);
			holdPos [5] = new Vector2 (196, 272);
			// Item 2 uses four shapes in a row: this one and the next three. Only the first index
			// is recorded, and case 2 of AddItemBody uses offsets +0 to +3.
			sceneShapes [numShape] = makePhysicsShape (holdPos, itemScales [switchNumber]);
			itemShapeIndexes [switchNumber] = numShape++;

			holdPos = new Vector2[6];
			holdPos [0] = new Vector2 (57, 122);
			holdPos [1] = new Vector2 (26, 198);
			holdPos [2] = new Vector2 (54, 270);
			holdPos [3] = new Vector2 (196, 272);
			holdPos [4] = new Vector2 (219, 202);
			holdPos [5] = new Vector2 (168, 120);
			sceneShapes [numShape++] = makePhysicsShape (holdPos, itemScales [switchNumber]);

			holdPos = new Vector2[4];
			holdPos [0] = new Vector2 (75, 1);
			holdPos [1] = new Vector2 (73, 125);
			holdPos [2] = new Vector2 (159, 121);
			holdPos [3] = new Vector2 (167, 7);
			sceneShapes [numShape++] = makePhysicsShape (holdPos, itemScales [switchNumber]);

			holdPos = new Vector2[4];
			holdPos [0] = new Vector2 (1, 80);
			holdPos [1] = new Vector2 (18, 252);
			holdPos [2] = new Vector2 (29, 252);
			holdPos [3] = new Vector2 (20, 80);
			sceneShapes [numShape++] = makePhysicsShape (holdPos, itemScales [switchNumber]);

			// The item index advances only after all four pieces are added, so none of the pieces
			// after the first gets an index entry of its own.
			switchNumber++;

			//(4-3)台2
			holdPos = new Vector2[6];
			holdPos [0] = new Vector2 (64, 1);
			holdPos [1] = new Vector2 (10, 86);
			holdPos [2] = new Vector2 (33, 139);
			holdPos [3] = new Vector2 (138, 115);
			holdPos [4] = new Vector2 (147, 57);
			holdPos [5] = new Vector2 (114, 1);
			// Item 3 uses five shapes in a row, matching offsets +0 to +4 in case 3 of
			// AddItemBody.
			sceneShapes [numShape] = makePhysicsShape (holdPos, itemScales [switchNumber]);
			itemShapeIndexes [switchNumber] = numShape++;

			holdPos = new Vector2[6];
			holdPos [0] = new Vector2 (33, 139);
			holdPos [1] = new Vector2 (13, 185);
			holdPos [2] = new Vector2 (40, 229);
			holdPos [3] = new Vector2 (168, 272);
			holdPos [4] = new Vector2 (188, 178);
			holdPos [5] = new Vector2 (138, 115);
			sceneShapes [numShape++] = makePhysicsShape (holdPos, itemScales [switchNumber]);

			holdPos = new Vector2[4];
			holdPos [0] = new Vector2 (40, 229);
			holdPos [1] = new Vector2 (10, 446);
			holdPos [2] = new Vector2 (147, 498);
			holdPos [3] = new Vector2 (168, 272);
			sceneShapes [numShape++] = makePhysicsShape (holdPos, itemScales [switchNumber]);

			holdPos = new Vector2[5];
			holdPos [0] = new Vector2 (168, 272);
			holdPos [1] = new Vector2 (158, 361);
			holdPos [2] = new Vector2 (299, 441);
			holdPos [3] = new Vector2 (332, 325);
			holdPos [4] = new Vector2 (279, 182);
			sceneShapes [numShape++] = makePhysicsShape (holdPos, itemScales [switchNumber]);

			holdPos = new Vector2[3];
			holdPos [0] = new Vector2 (158, 361);
			holdPos [1] = new Vector2 (151, 449);
			holdPos [2] = new Vector2 (244, 410);
			sceneShapes [numShape++] = makePhysicsShape (holdPos, itemScales [switchNumber]);

			switchNumber++;


			//(4-4)ドロップエリア
			switchNumber = 0;
			Vector2 dropAreaCenter = new Vector2 (188, 70);
			// Item 0's trigger shape is built from a size vector scaled by both screenScale and
			// item 0's scale. The other three triggers are polygons.
			sceneShapes [numShape] = new PhysicsShape (dropAreaCenter * screenScale * itemScales [switchNumber]);
			itemTriggerShapeIndexes [switchNumber] = numShape++;
			switchNumber++;

			//(5)阻止地点
			holdPos = new Vector2[6];
			holdPos [0] = new Vector2 (3, 13);
			holdPos [1] = new Vector2 (3, 93);
			holdPos [2] = new Vector2 (160, 266);
			holdPos [3] = new Vector2 (494, 266);
			holdPos [4] = new Vector2 (494, 82);
			holdPos [5] = new Vector2 (349, 13);
			sceneShapes [numShape] = makePhysicsShape (holdPos, itemScales [switchNumber]);
			// hint is set to 1 only on the polygon trigger shapes for items 1 to 3.
			sceneShapes [numShape].hint = 1;
			itemTriggerShapeIndexes [switchNumber] = numShape++;
			switchNumber++;

			holdPos = new Vector2[4];
			holdPos [0] = new Vector2 (86, 1);
			holdPos [1] = new Vector2 (9, 481);
			holdPos [2] = new Vector2 (237, 490);
			holdPos [3] = new Vector2 (161, 8);
			sceneShapes [numShape] = makePhysicsShape (holdPos, itemScales [switchNumber]);
			sceneShapes [numShape].hint = 1;
			itemTriggerShapeIndexes [switchNumber] = numShape++;
			switchNumber++;

			holdPos = new Vector2[6];
			holdPos [0] = new Vector2 (50, 1);
			holdPos [1] = new Vector2 (12, 456);
			holdPos [2] = new Vector2 (122, 497);
			holdPos [3] = new Vector2 (314, 418);
			holdPos [4] = new Vector2 (281, 183);
			holdPos [5] = new Vector2 (117, 4);
			// After this shape, itemTriggerShapeIndexes holds exactly itemNumber entries, which is
			// what the trigger loop in AddBaseBody reads.
			sceneShapes [numShape] = makePhysicsShape (holdPos, itemScales [switchNumber]);
			sceneShapes [numShape].hint = 1;
			itemTriggerShapeIndexes [switchNumber] = numShape++;
			switchNumber++;

			// Must run after every shape exists, because the bodies refer to sceneShapes by index.
			AddBaseBody ();
			// Runs last. Through SetNextItem(0), it picks the first item only after the bodies are
			// in place.
			SetStartParam ();
		}

		/// <summary>
		/// Records the item types and time values the stage plays with, and selects the first item.
		/// </summary>
		public override void SetStartParam ()
		{
			// Items 0 and 1 are normal. Items 2 and 3 are the Torrifen-type items that InitScene
			// scaled with Util.torrifenScale.
			itemTypeList.Add (0, ItemType.Normal);
			itemTypeList.Add (1, ItemType.Normal);
			itemTypeList.Add (2, ItemType.Torrifen);
			itemTypeList.Add (3, ItemType.Torrifen);

			// Six entries that alternate between items 2 and 3. The count sets the divisor for
			// torrifenPeriod.
			itemTorrifenList.Add (2);
			itemTorrifenList.Add (3);
			itemTorrifenList.Add (2);
			itemTorrifenList.Add (3);
			itemTorrifenList.Add (2);
			itemTorrifenList.Add (3);

			timeLimit = Util.sec (30);
			// The span Util.sec(30) − Util.sec(20) is split into itemTorrifenList.Count equal
			// parts, so each period is one sixth of that span.
			torrifenPeriod = (timeLimit - Util.sec (20)) / itemTorrifenList.Count;
			isTorrifenAppear = true; //Rodyは必ず出てくるので、trueで始める

			//---------------最初のアイテムを設定--------------------
			SetNextItem (0);
		}

		//物理体を加える
		public override void AddBaseBody ()
		{
			//1)画面の下を表す線分
			sceneBodies [numBody] = new PhysicsBody (sceneShapes [0], 1e+37f);
			sceneBodies [numBody].position = new Vector2 (0, -screenHeight / 2) * screenScale;
			sceneBodies [numBody].rotation = 0;
			sceneBodies [numBody].shapeIndex = 0;
			sceneBodies [numBody].groupFilter = 1;
			numBody++;

			//(2)画面の上を表す線分(判定能力を持たせ、画面外のドロップアイテムを削除する)
			sceneBodies [numBody] = new PhysicsBody (sceneShapes [1], 1f);
			// Sits at the top of the screen. Its groupFilter, 2, differs from the bottom body's.
			sceneBodies [numBody].position = new Vector2 (0, screenHeight) * screenScale;	
			sceneBodies [numBody].rotation = 0;
			sceneBodies [numBody].shapeIndex = 1;
			sceneBodies [numBody].groupFilter = 2;
			sceneBodies [numBody].SetBodyTrigger (); //当たり判定を行うように

			// Stored so other code can tell the top trigger apart from the other bodies by index.
			triggerIndex = numBody;
			numBody++;

			//(2')ドロップアイテム出現エリアのトリガー彫を追加
			for (int i = 0; i < itemNumber; i++) {

				// One trigger body per item, built on that item's trigger shape and left at the
				// origin. itemTriggerBodyIndexes maps each item number to its body.
				sceneBodies [numBody] = new PhysicsBody (sceneShapes [itemTriggerShapeIndexes [i]], 1f);
				sceneBodies [numBody].position = new Vector2 (0, 0);
				sceneBodies [numBody].rotation = 0;
				sceneBodies [numBody].shapeIndex = (uint)itemTriggerShapeIndexes [i];
				sceneBodies [numBody].SetBodyTrigger (); //当たり判定を行うように

				itemTriggerBodyIndexes [i] = numBody++;
			}

			//(3)ゴン太軍団の体
			int massiveNumber = 8;
			// Two extra slots hold the two bodies added after the eight-body loop.
			uint[] massiveIndex = new uint[massiveNumber + 2];

			for (int i = 0; i < massiveNumber; i++) {
				float size = 10;
				if (i == 0 || i == 1)
					size = 40;
				// The angle starts pointing straight down. Odd i moves clockwise and even i moves
				// counterclockwise, each time by π/40 + π/10 × floor(i/2). So each pair sits
				// mirrored about the vertical and spreads outward: i = 0 and 1 are ±π/40, and i =
				// 6 and 7 are ±(π/40 + 3π/10).
				double theta = -Math.PI / 2;

				//外円部
				if ((i + 1) % 2 == 0)
					theta -= Math.PI / 40f + Math.PI / 10 * (float)Math.Floor (i / 2f);
				else
					theta += Math.PI / 40f + Math.PI / 10 * (float)Math.Floor (i / 2f);

				//(左側)
				Vector2 bodyCenter = new Vector2 (150 * (float)Math.Cos (theta), 150 * (float)Math.Sin (theta) + 182);
				// Bodies 0 and 1 get 40 as the second argument; the other six get 10.
				sceneBodies [numBody] = new PhysicsBody (sceneShapes [9], size);
				sceneBodies [numBody].position = bodyCenter * screenScale;
				sceneBodies [numBody].rotation = 0;
				sceneBodies [numBody].shapeIndex = 9;
				sceneBodies [numBody].groupFilter = 1;
				massiveIndex [i] = (uint)numBody;
				numBody++;
			}

			//(2)口
			for (int i = 0; i < 2; i++) {
				sceneBodies [numBody] = new PhysicsBody (sceneShapes [9], 10);
				// numBody − 2 points first at body 6, then at body 7, because the first new body
				// moves the count forward by one. The first copy shifts 200 to the right of body 6
				// and the second 200 to the left of body 7, and both move 45 higher.
				sceneBodies [numBody].position = sceneBodies [numBody - 2].position;
				sceneBodies [numBody].position.X += 200 * screenScale * (i == 0 ? 1 : -1);
				sceneBodies [numBody].position.Y += 45 * screenScale;
				sceneBodies [numBody].rotation = 0;
				sceneBodies [numBody].shapeIndex = 9;
				sceneBodies [numBody].groupFilter = 1;
				massiveIndex [massiveNumber + i] = (uint)numBody;
				numBody++;
			}
			// Now 10, which is the count the merge call must get so that both added bodies are
			// included.
			massiveNumber += 2;

			//(3)ゴン太軍団をmerge
			Vector2 mergeCenter = sceneBodies [massiveIndex [0]].position;
			Vector2 newPos = new Vector2 (0, mergeCenter.Y);
			// The ten bodies are merged around (0, mergeCenter.Y). From then on, the code reaches
			// the group only through massiveIndex[0].
			PhysicsBody.MergeBodyWithPos (sceneBodies, massiveIndex, (uint)massiveNumber, sceneShapes, compoundMap, newPos);
			// After the merge, the group body is moved to 42 units above the bottom edge, which is
			// scaled by screenScale.
			sceneBodies [massiveIndex [0]].position = new Vector2 (0, -screenHeight / 2 + 42) * screenScale;	

			//(4)ロディ君の体
			Vector2 rsCenter = new Vector2 (sceneBodies [massiveIndex [0]].position.X / screenScale, sceneBodies [massiveIndex [0]].position.Y / screenScale + 160 * standScale);
			uint tempNum = 0;

			//(4-1)ロディ君の体					
			Vector2 centerTorrifen = new Vector2 (rsCenter.X - 422.5f * standScale, rsCenter.Y + 67 * standScale);	
			// First of seven pieces, built from shapes 2 to 8. Their x-offsets run from −422.5 to
			// +361.5 around rsCenter.
			sceneBodies [numBody] = new PhysicsBody (sceneShapes [2], 10);
			sceneBodies [numBody].position = centerTorrifen * screenScale;
			sceneBodies [numBody].rotation = 0;
			sceneBodies [numBody].shapeIndex = 2;
			// uint.MaxValue is used for all seven pieces, so they differ from groupFilter 1 on the
			// bottom body and the merged group.
			sceneBodies [numBody].groupFilter = uint.MaxValue;
			// The index of the first piece. The merge below assumes the seven pieces sit at
			// consecutive indexes starting here, so no other body may be created between them.
			uint centerIndex1 = (uint)(numBody++);
			tempNum++;

			//(4-2)ロディ君の胴体					
			Vector2 leftTorrifen = new Vector2 (rsCenter.X - 291.5f * standScale, rsCenter.Y + 69.5f * standScale);
			sceneBodies [numBody] = new PhysicsBody (sceneShapes [3], 10);
			sceneBodies [numBody].position = leftTorrifen * screenScale;
			sceneBodies [numBody].rotation = 0;
			sceneBodies [numBody].shapeIndex = 3;
			sceneBodies [numBody].groupFilter = uint.MaxValue;
			numBody++;
			tempNum++;

			//(4-3)ロディ君今を窮屈する線分					
			Vector2 rope2Torrifen = new Vector2 (rsCenter.X - 94.5f * standScale, rsCenter.Y + 36 * standScale);
			sceneBodies [numBody] = new PhysicsBody (sceneShapes [4], 10);
			sceneBodies [numBody].position = rope2Torrifen * screenScale;
			sceneBodies [numBody].rotation = 0;
			sceneBodies [numBody].shapeIndex = 4;
			sceneBodies [numBody].groupFilter = uint.MaxValue;
			numBody++;
			tempNum++;

			//(4-4)ロディ君の左上を構成する線分					
			Vector2 leftS1Torrifen = new Vector2 (rsCenter.X + 21 * standScale, rsCenter.Y - 2.5f * standScale);
			sceneBodies [numBody] = new PhysicsBody (sceneShapes [5], 10);
			sceneBodies [numBody].position = leftS1Torrifen * screenScale;
			sceneBodies [numBody].rotation = 0;
			sceneBodies [numBody].shapeIndex = 5;
			sceneBodies [numBody].groupFilter = uint.MaxValue;
			numBody++;
			tempNum++;

			//(4-5)ロディ君右下を構成する線分					
			Vector2 right2Torrifen = new Vector2 (rsCenter.X + 93.5f * standScale, rsCenter.Y + 39.5f * standScale);
			sceneBodies [numBody] = new PhysicsBody (sceneShapes [6], 10);
			sceneBodies [numBody].position = right2Torrifen * screenScale;
			sceneBodies [numBody].rotation = 0;
			sceneBodies [numBody].shapeIndex = 6;
			sceneBodies [numBody].groupFilter = uint.MaxValue;
			numBody++;
			tempNum++;

			//(4-6)ロディ君右下を構成する線分					
			Vector2 rope3Torrifen = new Vector2 (rsCenter.X + 195 * standScale, rsCenter.Y + 71.5f * standScale);
			sceneBodies [numBody] = new PhysicsBody (sceneShapes [7], 10);
			sceneBodies [numBody].position = rope3Torrifen * screenScale;
			sceneBodies [numBody].rotation = 0;
			sceneBodies [numBody].shapeIndex = 7;
			sceneBodies [numBody].groupFilter = uint.MaxValue;
			numBody++;
			tempNum++;

			//(4-5)ロディ君の右耳
			Vector2 rightEarTorrifen = new Vector2 (rsCenter.X + 361.5f * standScale, rsCenter.Y + 83.5f * standScale);
			sceneBodies [numBody] = new PhysicsBody (sceneShapes [8], 10);
			sceneBodies [numBody].position = rightEarTorrifen * screenScale;
			sceneBodies [numBody].rotation = 0;
			sceneBodies [numBody].shapeIndex = 8;
			sceneBodies [numBody].groupFilter = uint.MaxValue;
			numBody++;
			tempNum++;

			// tempNum is 7 by now, one for each piece created above.
			uint[] rsIndex = new uint[tempNum];
			for (int i = 0; i < tempNum; i++) {
				rsIndex [i] = (uint)(centerIndex1 + i);
			}

			//(4-3)各ピースをmerge					
			PhysicsBody.MergeBodyWithPos (sceneBodies, rsIndex, tempNum, sceneShapes, compoundMap, new Vector2 (rsCenter.X, rsCenter.Y + 0 * standScale) * screenScale);
			PhysicsBody bd, bs;
			bd = sceneBodies [centerIndex1];																	
			bs = sceneBodies [massiveIndex [0]];
			// Joins the merged stand (bd) to the merged group (bs), anchored at the stand's
			// position. It passes both body indexes so the joint refers to them by index.
			sceneJoints [numJoint++] = new PhysicsJoint (bd, bs, bd.position, centerIndex1, massiveIndex [0]);

			// The limits are set through numJoint − 1 because the increment above already moved
			// the counter past the new joint.
			sceneJoints [numJoint - 1].axis1Lim = new Vector2 (1f, 0f);
			sceneJoints [numJoint - 1].axis2Lim = new Vector2 (0f, 1f);
			sceneJoints [numJoint - 1].angleLim = 1f;

			//(5)両手台の生成 
			Sce.PlayStation.HighLevel.UI.ImageAsset standImage = imageAssetManager.FindImage ("game_stage2_dodai.png");

			// A drop item that only shows the stand image. Its one entry in bodyNumbers is
			// centerIndex1, which links the sprite to the merged stand body.
			PhysicsDropItem hold = new PhysicsDropItem (standScale, 0, 0, 0, 0);
			hold.Image = standImage;
			hold.SetSize (standImage.Width, standImage.Height);
			hold.FrameCount = 1;
			hold.FrameWidth = standImage.Width;
			hold.FrameHeight = standImage.Height;
			hold.PivotType = Sce.PlayStation.HighLevel.UI.PivotType.MiddleCenter;
			hold.isFirstCollision = true;
			hold.bodyNumbers.Add ((int)centerIndex1);
			AddDropItem (hold);
		}

		//物理体を作る
		public override void AddItemBody (Vector2 touchUpPoint, int time, float scale)
		{
			PhysicsDropItem dropItem;

			switch (currentItem) {

			//真ん中アイテムならば
			case 0:

				uint[] drumNumbers1 = new uint[1];
				{
					// Example: with touchUpPoint (100, 200) and a scale of 0.5, the center is
					// (100.25, 196.25) before screenScale is applied.
					Vector2 center = new Vector2 (touchUpPoint.X + 0.5f * itemScales [currentItem], touchUpPoint.Y - 7.5f * itemScales [currentItem]);
					// Items 0 and 1 use 16 as the second argument. Items 2 and 3 use 4 for each
					// piece.
					sceneBodies [numBody] = new PhysicsBody (sceneShapes [itemShapeIndexes [currentItem]], 16);
					sceneBodies [numBody].position = center * screenScale;
					sceneBodies [numBody].rotation = 0;
					sceneBodies [numBody].shapeIndex = (uint)itemShapeIndexes [currentItem];
					// All pieces of a drop get newFilter, and picking is turned off.
					sceneBodies [numBody].groupFilter = newFilter;
					sceneBodies [numBody].picking = false;
					drumNumbers1 [0] = (uint)(numBody++);

					//物理エンジンでmerge									
					PhysicsBody.MergeBodyWithPos (sceneBodies, drumNumbers1, (uint)drumNumbers1.Length, sceneShapes, compoundMap, touchUpPoint * screenScale);
					// Items 0 and 1 pass 1 as the seventh argument to CreateDropItem; items 2 and
					// 3 pass 0.
					dropItem = CreateDropItem (itemImages [currentItem], itemScales [currentItem], itemScores [currentItem], 1, 0, 0, 1, time);

					// bodyNumbers records the body indexes of this drop, which are the same
					// indexes given to the merge.
					foreach (uint i in drumNumbers1)
						dropItem.bodyNumbers.Add ((int)i);										

					break;
				}

			case 1:

				uint[] drumNumbers2 = new uint[1];
				{
					Vector2 center = new Vector2 (touchUpPoint.X + 0.5f * itemScales [currentItem], touchUpPoint.Y + 22f * itemScales [currentItem]);
					sceneBodies [numBody] = new PhysicsBody (sceneShapes [itemShapeIndexes [currentItem]], 16);
					sceneBodies [numBody].position = center * screenScale;
					sceneBodies [numBody].rotation = 0;
					sceneBodies [numBody].shapeIndex = (uint)itemShapeIndexes [currentItem];
					sceneBodies [numBody].groupFilter = newFilter;
					sceneBodies [numBody].picking = false;
					drumNumbers2 [0] = (uint)(numBody++);

					//物理エンジンでmerge									
					PhysicsBody.MergeBodyWithPos (sceneBodies, drumNumbers2, (uint)drumNumbers2.Length, sceneShapes, compoundMap, touchUpPoint * screenScale);
					dropItem = CreateDropItem (itemImages [currentItem], itemScales [currentItem], itemScores [currentItem], 1, 0, 0, 1, time);

					foreach (uint i in drumNumbers2)
						dropItem.bodyNumbers.Add ((int)i);                    

					break;
				}

			//ザクならば
			case 2:

				// Four entries, one for each of item 2's consecutive shapes, from
				// itemShapeIndexes[2] + 0 to + 3.
				uint[] zakNumbers = new uint[4];
				{
					//リズム隊の体(#0)					
					Vector2 center = new Vector2 (touchUpPoint.X - 3.5f * itemScales [currentItem], touchUpPoint.Y - 116 * itemScales [currentItem]);
					sceneBodies [numBody] = new PhysicsBody (sceneShapes [itemShapeIndexes [currentItem]], 4);
					sceneBodies [numBody].position = center * screenScale;
					sceneBodies [numBody].rotation = 0;
					sceneBodies [numBody].shapeIndex = (uint)itemShapeIndexes [currentItem];
					sceneBodies [numBody].groupFilter = newFilter;
					sceneBodies [numBody].picking = false;
					zakNumbers [0] = (uint)(numBody++);

					//リズム隊の顔(#1)
					center.X = touchUpPoint.X - 12 * itemScales [currentItem];
					center.Y = touchUpPoint.Y + 53 * itemScales [currentItem];
					// A shape at index + k must be the k-th piece that InitScene added for this
					// item, or the offset would pick another item's shape.
					sceneBodies [numBody] = new PhysicsBody (sceneShapes [itemShapeIndexes [currentItem] + 1], 4);
					sceneBodies [numBody].position = center * screenScale;
					sceneBodies [numBody].rotation = 0;
					sceneBodies [numBody].shapeIndex = (uint)(itemShapeIndexes [currentItem] + 1);
					sceneBodies [numBody].groupFilter = newFilter;
					sceneBodies [numBody].picking = false;
					zakNumbers [1] = (uint)(numBody++);

					//リズム隊手首２(#2)
					center.X = touchUpPoint.X - 13.5f * itemScales [currentItem];
					center.Y = touchUpPoint.Y + 186.5f * itemScales [currentItem];
					sceneBodies [numBody] = new PhysicsBody (sceneShapes [itemShapeIndexes [currentItem] + 2], 4);
					sceneBodies [numBody].position = center * screenScale;
					sceneBodies [numBody].rotation = 0;
					sceneBodies [numBody].shapeIndex = (uint)(itemShapeIndexes [currentItem] + 2);
					sceneBodies [numBody].groupFilter = newFilter;
					sceneBodies [numBody].picking = false;
					zakNumbers [2] = (uint)(numBody++);

					//リズム隊手２(#3)
					center.X = touchUpPoint.X - 115 * itemScales [currentItem];
					center.Y = touchUpPoint.Y + 84 * itemScales [currentItem];
					sceneBodies [numBody] = new PhysicsBody (sceneShapes [itemShapeIndexes [currentItem] + 3], 4);
					sceneBodies [numBody].position = center * screenScale;
					sceneBodies [numBody].rotation = 0;
					sceneBodies [numBody].shapeIndex = (uint)(itemShapeIndexes [currentItem] + 3);
					sceneBodies [numBody].groupFilter = newFilter;
					sceneBodies [numBody].picking = false;
					zakNumbers [3] = (uint)(numBody++);

					//物理エンジンでmerge									
					PhysicsBody.MergeBodyWithPos (sceneBodies, zakNumbers, (uint)zakNumbers.Length, sceneShapes, compoundMap, touchUpPoint * screenScale);
					dropItem = CreateDropItem (itemImages [currentItem], itemScales [currentItem], itemScores [currentItem], 1, 0, 0, 0, time);

					foreach (uint i in zakNumbers)
						dropItem.bodyNumbers.Add ((int)i);                    

					break;
				}

			case 3:

				// Five entries, one for each of item 3's consecutive shapes, from
				// itemShapeIndexes[3] + 0 to + 4.
				uint[] rhythmNumbers = new uint[5];
				{
					//リズム隊の体(#0)					
					Vector2 center = new Vector2 (touchUpPoint.X - 83 * itemScales [currentItem], touchUpPoint.Y + 183.5f * itemScales [currentItem]);
					sceneBodies [numBody] = new PhysicsBody (sceneShapes [itemShapeIndexes [currentItem]], 4);
					sceneBodies [numBody].position = center * screenScale;
					sceneBodies [numBody].rotation = 0;
					sceneBodies [numBody].shapeIndex = (uint)itemShapeIndexes [currentItem];
					sceneBodies [numBody].groupFilter = newFilter;
					sceneBodies [numBody].picking = false;
					rhythmNumbers [0] = (uint)(numBody++);

					//リズム隊の顔(#1)
					center.X = touchUpPoint.X - 70.5f * itemScales [currentItem];
					center.Y = touchUpPoint.Y + 64 * itemScales [currentItem];
					sceneBodies [numBody] = new PhysicsBody (sceneShapes [itemShapeIndexes [currentItem] + 1], 4);
					sceneBodies [numBody].position = center * screenScale;
					sceneBodies [numBody].rotation = 0;
					sceneBodies [numBody].shapeIndex = (uint)(itemShapeIndexes [currentItem] + 1);
					sceneBodies [numBody].groupFilter = newFilter;
					sceneBodies [numBody].picking = false;
					rhythmNumbers [1] = (uint)(numBody++);

					//リズム隊手首２(#2)
					center.X = touchUpPoint.X - 76 * itemScales [currentItem];
					center.Y = touchUpPoint.Y - 111 * itemScales [currentItem];
					sceneBodies [numBody] = new PhysicsBody (sceneShapes [itemShapeIndexes [currentItem] + 2], 4);
					sceneBodies [numBody].position = center * screenScale;
					sceneBodies [numBody].rotation = 0;
					sceneBodies [numBody].shapeIndex = (uint)(itemShapeIndexes [currentItem] + 2);
					sceneBodies [numBody].groupFilter = newFilter;
					sceneBodies [numBody].picking = false;
					rhythmNumbers [2] = (uint)(numBody++);

					//リズム隊手２(#3)
					center.X = touchUpPoint.X + 80 * itemScales [currentItem];
					center.Y = touchUpPoint.Y - 66 * itemScales [currentItem];
					sceneBodies [numBody] = new PhysicsBody (sceneShapes [itemShapeIndexes [currentItem] + 3], 4);
					sceneBodies [numBody].position = center * screenScale;
					sceneBodies [numBody].rotation = 0;
					sceneBodies [numBody].shapeIndex = (uint)(itemShapeIndexes [currentItem] + 3);
					sceneBodies [numBody].groupFilter = newFilter;
					sceneBodies [numBody].picking = false;
					rhythmNumbers [3] = (uint)(numBody++);

					//リズム隊の右手(#4)
					center.X = touchUpPoint.X + 17 * itemScales [currentItem];
					center.Y = touchUpPoint.Y - 156.5f * itemScales [currentItem];
					sceneBodies [numBody] = new PhysicsBody (sceneShapes [itemShapeIndexes [currentItem] + 4], 4);
					sceneBodies [numBody].position = center * screenScale;
					sceneBodies [numBody].rotation = 0;
					sceneBodies [numBody].shapeIndex = (uint)(itemShapeIndexes [currentItem] + 4);
					sceneBodies [numBody].groupFilter = newFilter;
					sceneBodies [numBody].picking = false;
					rhythmNumbers [4] = (uint)(numBody++);

					//物理エンジンでmerge									
					PhysicsBody.MergeBodyWithPos (sceneBodies, rhythmNumbers, (uint)rhythmNumbers.Length, sceneShapes, compoundMap, touchUpPoint * screenScale);
					dropItem = CreateDropItem (itemImages [currentItem], itemScales [currentItem], itemScores [currentItem], 1, 0, 0, 0, time);

					foreach (uint i in rhythmNumbers)
						dropItem.bodyNumbers.Add ((int)i);

				}
				break;

			default:
				// Any other item number gets a drop item with no bodies. It is still added, and
				// its score is still counted below.
				dropItem = new PhysicsDropItem (0, 0, 0, 0, 0);
				break;
			}

			// Every branch leads here, so each call adds exactly one drop item.
			AddDropItem (dropItem);
			// Uses the score stored in the drop item, which for items 0 to 3 is the itemScores
			// value passed to CreateDropItem.
			score += dropItem.ItemScore;
			// Moves on to the next item only after this drop is registered, passing the same time
			// value.
			SetNextItem (time);
		}
	}

}
