/*
 * Sets up and runs one stage's 2D physics scene. The constructor fixes the item count at four and
 * calls InitScene, which loads the item images and derives per-item scales, scores and rates.
 * InitScene then creates every collision shape in sceneShapes before calling AddBaseBody and
 * SetStartParam. AddBaseBody turns shapes into a very heavy ground body, trigger bodies, a
 * ten-body seesaw and a three-part platform jointed to it. AddItemBody takes a touch-up point,
 * builds the current item's one or four bodies, merges them into a drop item and adds its score.
 * All of this depends on shape indexes: AddBaseBody reads shapes 0 to 5 directly, and the item and
 * trigger shapes are found through itemShapeIndexes and itemTriggerShapeIndexes, so the creation
 * order in InitScene must stay as it is.
 */
using System;

using Sce.PlayStation.Core;

using Sce.PlayStation.HighLevel.UI;
using Sce.PlayStation.HighLevel.Physics2D;

namespace Torrifen
{
	public class Stage03 : Stage
	{
		public Stage03(GameScene scene, float scale , ImageAssetManager manager, int p)
			: base(scene, scale, manager, p)
		{
			// itemNumber has to be set before InitScene runs, because the scale loop there and the
			// trigger-body loop in AddBaseBody both count up to it.
			itemNumber = 4;

			InitScene();
		}


		~Stage03()
		{
		
		}

		public override void ReleaseScene ()
		{
			base.ReleaseScene ();

		}
	
		public override void InitScene ()
		{
			base.InitScene();
			
			sceneName = "Stage03";
			
			//Image
			itemImages[0] = imageAssetManager.FindImage(@"game_stage3_01.png");
			itemImages[1] = imageAssetManager.FindImage(@"game_stage3_02.png");	
			itemImages[2] = imageAssetManager.FindImage(@"game_stage3_03.png");	
			itemImages[3] = imageAssetManager.FindImage(@"game_stage3_04.png");	
			

			//縦幅基準にして長辺
			for (int k = 0; k < itemNumber; k++) {
				// Each scale makes the image's longer side equal to Util.itemWidth. For example, a
				// 400×500 image with itemWidth 100 gets 100/500 = 0.2, so it is drawn 80 wide and
				// 100 high.
				float w = itemImages[k].Width;
				float h = itemImages[k].Height;
				float max =  w > h ? w : h;
				itemScales[k] = Util.itemWidth/max;
			}
			// Items 2 and 3, typed Torrifen in SetStartParam, are scaled further by
			// Util.torrifenScale, and every shape size and body offset for them uses this product.
			itemScales[2] *= Util.torrifenScale;
			itemScales[3] *= Util.torrifenScale;
			
			//スケール
			standScale = 1;
			
			//得点
			itemScores[0] = 10;
			// Items 0 and 1 score 10 and items 2 and 3 score 50; AddItemBody passes these into
			// CreateDropItem and adds the drop item's ItemScore to score.
			itemScores[1] = 10;
			itemScores[2] = 50;
			itemScores[3] = 50;
			
			//出現率
			itemRates[0] = 40;	//40
			// The rates climb to 100, and each step from the one before equals the share in its
			// trailing comment (40, 40, 10, 10), so they read as cumulative thresholds over 0 to
			// 100.
			itemRates[1] = 80;	//40
			itemRates[2] = 90;	//10
			itemRates[3] = 100;	//10

			
			soundManager = new SoundManager(3);

			//背景
			Vector2 po = new Vector2(screenWidth / 2,35);
			// Shapes 0 and 1 are built from vectors rather than point lists; AddBaseBody uses them
			// by index for the ground body and the trigger body.
			sceneShapes[numShape++] = new PhysicsShape(po*screenScale);

			Vector2 p = new Vector2(screenWidth / 2 , 100 * screenScale);
			sceneShapes[numShape] = new PhysicsShape(p);
			numShape++;

			//床
			Vector2[] points = {
				new Vector2( 1,  1),
				new Vector2( 1, 50),
				new Vector2(41, 50),
				new Vector2(41,  1)
			};
			// Shapes 2, 3 and 4 are the polygons AddBaseBody places side by side and merges into
			// the platform; standScale, set to 1 above, leaves their points at their listed size.
			sceneShapes[numShape++] = makePhysicsShape(points, standScale);
			points = new Vector2[]{
				new Vector2(41, 18),
				new Vector2(41, 40),
				new Vector2(892,40),
				new Vector2(892,18)
			};
			sceneShapes[numShape++] = makePhysicsShape(points, standScale);

			//壁
			points = new Vector2[]{
				new Vector2(892, 1),
				new Vector2(892,56),
				new Vector2(930,56),
				new Vector2(930, 1)
			};
			// After this wall polygon comes shape 5, a circle of radius 10 × standScale ×
			// screenScale, which all ten seesaw bodies in AddBaseBody reuse.
			sceneShapes[numShape++] = makePhysicsShape(points, standScale);

			//ボール
			float	r = 10;
			//砂粒が降ってくる用
			sceneShapes[numShape++] = new PhysicsShape(r * standScale * screenScale);
			
			// i walks the item numbers while numShape keeps counting. itemShapeIndexes[i] records
			// only each item's first shape, so AddItemBody finds a multi-part item's other parts
			// at that index plus 1, 2 and 3, which requires those shapes to be created one after
			// another.
			int i = 0;
			//Item_01
			{
				points = new Vector2[]
				{
					new Vector2(  5,   41),
					new Vector2(  5,  308),
					new Vector2(392,  308),
					new Vector2(392,   41)
				};
				sceneShapes[numShape] = makePhysicsShape(points, itemScales[i]);
				itemShapeIndexes[i] = numShape++;
				i++;
			}
			//Item_02
			{
				points = new Vector2[]
				{
					new Vector2(  5,   83),
					new Vector2(  5,  413),
					new Vector2(392,  413),
					new Vector2(392,   83)
				};
				sceneShapes[numShape] = makePhysicsShape(points, itemScales[i]);
				itemShapeIndexes[i] = numShape++;
				i++;
			}
			//Item_03
			{
				points = new Vector2[]
				{
					new Vector2( 45,  280),
					new Vector2( 12,  340),
					new Vector2(  7,  488),
					new Vector2(240,  490),
					new Vector2(247,  329),
					new Vector2(197,  283)
				};
				// Item 2 is split into four polygons. The first and second share the points
				// (45,280) and (197,283), so once AddItemBody merges them they meet along that
				// edge.
				sceneShapes[numShape] = makePhysicsShape(points, itemScales[i]);
				//item body作るときに調整
				itemShapeIndexes[i] = numShape++;
				points = new Vector2[]
				{
					new Vector2( 77,  127), 
					new Vector2( 23,  149),
					new Vector2( 45,  280),
					new Vector2(197,  283),
					new Vector2(217,  189),
					new Vector2(171,  127)			
				};
				sceneShapes[numShape] = makePhysicsShape(points, itemScales[i]);
				numShape++;
				points = new Vector2[]
				{
					new Vector2( 71,    1), 
					new Vector2( 67,  127),
					new Vector2(168,  127),
					new Vector2(175,    7)
				};
				sceneShapes[numShape] = makePhysicsShape(points, itemScales[i]);
				numShape++;
				points = new Vector2[]
				{
					new Vector2(237,  165),
					new Vector2(234,  319), 
					new Vector2(247,  329),
					new Vector2(293,  170),
					new Vector2(270,  140)
				};
				sceneShapes[numShape] = makePhysicsShape(points, itemScales[i]);
				numShape++;
				i++;
			}
			//Item_04
			{
				points = new Vector2[]
				{
					new Vector2( 72,  155),
					new Vector2( 59,  439), 
					new Vector2(136,  497),
					new Vector2(236,  427),
					new Vector2(230,  166)
				};
				// Item 3 is also four polygons, built in the same consecutive order; the first and
				// second share the point (236,427).
				sceneShapes[numShape] = makePhysicsShape(points, itemScales[i]);
				itemShapeIndexes[i] = numShape++;
				points = new Vector2[]
				{
					new Vector2(232,  291), 
					new Vector2(236,  427),
					new Vector2(291,  470),
					new Vector2(377,  455),
					new Vector2(379,  235)
				};
				sceneShapes[numShape] = makePhysicsShape(points, itemScales[i]);
				numShape++;
				points = new Vector2[]
				{
					new Vector2(11,  131), 
					new Vector2( 6,  153),
					new Vector2(269,  168),
					new Vector2(271,  148)
				};
				sceneShapes[numShape] = makePhysicsShape(points, itemScales[i]);
				numShape++;
				points = new Vector2[]
				{
					new Vector2(143,   33), 
					new Vector2( 91,  137),
					new Vector2(215,  145),
					new Vector2(230,    1)
				};
				sceneShapes[numShape] = makePhysicsShape(points, itemScales[i]);
				numShape++;
				i++;
			}
			//TorrifenItemShape
			i = 0;
			// Trigger shapes start here, one per item, with each index stored in
			// itemTriggerShapeIndexes in item order. Item 0's shape comes from a vector scaled by
			// screenScale and itemScales[0]; items 1 to 3 use outlines with hint set to 1.
			Vector2 v = new Vector2(185,126);
			sceneShapes[numShape] = new PhysicsShape( v * screenScale * itemScales[i]);
			itemTriggerShapeIndexes[0] = numShape;
			numShape++;
			i++;

			points = new Vector2[]
			{
				new Vector2(  5,   83),
				new Vector2(  5,  280),
				new Vector2( 67,  413),
				new Vector2(302,  413),
				new Vector2(379, 247),
				new Vector2(379,  83)
			};
			sceneShapes[numShape] = makePhysicsShape(points, itemScales[i]);
			sceneShapes[numShape].hint = 1;
			itemTriggerShapeIndexes[i] = numShape;
			numShape++;
			i++;

			points = new Vector2[]
			{
				new Vector2( 80,  2),
				new Vector2( 10,  479), 
				new Vector2(243,  482),
				new Vector2(164,    8)
			};
			sceneShapes[numShape] = makePhysicsShape(points, itemScales[i]);
			sceneShapes[numShape].hint = 1;
			itemTriggerShapeIndexes[i] = numShape;
			numShape++;
			i++;
			
			points = new Vector2[]
			{
				new Vector2(132,   39), 
				new Vector2( 52,  433),
				new Vector2(136,  494),
				new Vector2(382,  452),
				new Vector2(381,  240),
				new Vector2(221,    5)			
			};
			sceneShapes[numShape] = makePhysicsShape(points, itemScales[i]);
			sceneShapes[numShape].hint = 1;
			itemTriggerShapeIndexes[i] = numShape;
			numShape++;
			i++;
			
			// AddBaseBody can only run once every shape exists, because it reads shapes by index.
			// SetStartParam runs last and ends by choosing the first item.
			AddBaseBody();
			SetStartParam();
		}
			
		public override void SetStartParam()
		{
			// Keys 0 to 3 are the item numbers; items 2 and 3, the ones with four-part shapes, are
			// typed Torrifen.
			itemTypeList.Add(0, global::Torrifen.Stage.ItemType.Normal);
			itemTypeList.Add(1, global::Torrifen.Stage.ItemType.Normal);
			itemTypeList.Add(2, global::Torrifen.Stage.ItemType.Torrifen);
			itemTypeList.Add(3, global::Torrifen.Stage.ItemType.Torrifen);

			
			// The list holds six entries alternating between items 2 and 3, and its Count is the
			// divisor for torrifenPeriod.
			itemTorrifenList.Add(2);
			itemTorrifenList.Add(3);
			itemTorrifenList.Add(2);
			itemTorrifenList.Add(3);
			itemTorrifenList.Add(2);
			itemTorrifenList.Add(3);
			
			timeLimit = Util.sec(30);
			// The span between sec(30) and sec(20) is split into one period per list entry:
			// (sec(30) − sec(20)) / 6.
			torrifenPeriod = (timeLimit - Util.sec(20)) / itemTorrifenList.Count;
			isTorrifenAppear = true;
			
			SetNextItem(0);
		}
		
		public override void AddBaseBody()
		{
			// The ground body uses shape 0 with a mass of 1e+37, so collisions hardly move it; its
			// filter value 0x0001 is the same one the seesaw bodies use.
			sceneBodies[numBody] = new PhysicsBody(sceneShapes[0], 1e+37f);
			sceneBodies[numBody].position = new Vector2(0, -screenHeight / 2) * screenScale;
			sceneBodies[numBody].rotation = 0;
			sceneBodies[numBody].shapeIndex = 0;
			sceneBodies[numBody].groupFilter = 0x0001;
			numBody++;
			

			// Shape 1 becomes a trigger body at (0, screenHeight) × screenScale, and its body
			// index is kept in triggerIndex.
			sceneBodies[numBody] = new PhysicsBody(sceneShapes[1], 1f);
			sceneBodies[numBody].position = new Vector2(0, screenHeight) * screenScale;
			sceneBodies[numBody].rotation = 0;
			sceneBodies[numBody].shapeIndex = 1;
			sceneBodies[numBody].groupFilter = 0x0002;
			sceneBodies[numBody].SetBodyTrigger();

			triggerIndex = numBody;
			
			numBody += 1;

			//フィルター
			for(int i = 0;i < itemNumber; i++)
			{
				// Each item gets one trigger body at the origin built from its recorded trigger
				// shape; itemTriggerBodyIndexes[i] maps item i to that body.
				sceneBodies[numBody] = new PhysicsBody(sceneShapes[itemTriggerShapeIndexes[i]], 1f);
				sceneBodies[numBody].position = new Vector2(0 ,0) * screenScale;
				sceneBodies[numBody].rotation = 0;
				sceneBodies[numBody].shapeIndex = (uint)itemTriggerShapeIndexes[i];
				sceneBodies[numBody].SetBodyTrigger();
			
				itemTriggerBodyIndexes[i] = numBody++;
			}
			//振り子型床のシーソー
			//全体
			int num = 8;
			// Eight circle bodies sit on an arc of radius 150 around (0, 182), in pairs mirrored
			// about the angle −π/2: even i adds π/40 + 0.1π × floor(i/2) and odd i subtracts it.
			// For example, i = 2 gives θ = −0.375π and pos ≈ (57.4, 43.4), and i = 3 gives (−57.4,
			// 43.4). parentBodies has two spare slots for the end bodies added next.
			uint[] parentBodies = new uint[num+2];
			for (int i = 0; i < num; i++) {

				float m = 10;
				// The pair nearest −π/2, i = 0 and 1, weighs 40 instead of 10.
				if(i == 0 || i == 1)m = 40;
				double theta = -Math.PI/2;

				if((i+1)%2 == 0)
					theta -= Math.PI/40+0.1*Math.PI*(float)Math.Floor((float)i/2);
				else 
					theta += Math.PI/40+0.1*Math.PI*(float)Math.Floor((float)i/2);
					
				Vector2 pos = new Vector2(150*(float)Math.Cos(theta) , 150*(float)Math.Sin(theta) + 182);
				sceneBodies[numBody] = new PhysicsBody(sceneShapes[5], m);
				sceneBodies[numBody].position = pos * screenScale;
				sceneBodies[numBody].rotation = 0;
				sceneBodies[numBody].shapeIndex = 5;
				sceneBodies[numBody].groupFilter = 0x0001;
				parentBodies[i] = numBody++;


				
						
			}
			// Each end body copies the position of the body two slots back (the i = 6 body, then
			// the i = 7 body) and moves 200 outward and +35 in Y, in scaled units. Since i = 6
			// sits near (127.9, 103.6), the first end body lands near (327.9, 138.6) before
			// screenScale, and the second mirrors it.
			for (int i = 0; i < 2; i++) {

				sceneBodies[numBody] = new PhysicsBody(sceneShapes[5], 10);
				sceneBodies[numBody].position = sceneBodies[numBody-2].position;
				sceneBodies[numBody].position.X += 200 * screenScale * (i==0?1:-1);
				sceneBodies[numBody].position.Y += 35 * screenScale;
				sceneBodies[numBody].rotation = 0;
				sceneBodies[numBody].shapeIndex = 5;
				sceneBodies[numBody].groupFilter = 0x0001;
				parentBodies[num+i] = numBody++;
				
			}
			num+=2;
			Vector2 sp = sceneBodies[parentBodies[0]].position;
			Vector2 cp = new Vector2(0,sp.Y);
			// All ten bodies go to MergeBodyWithPos with the reference point (0, Y of the first
			// body). After that, only parentBodies[0] is moved and jointed, so it stands for the
			// whole seesaw.
			PhysicsBody.MergeBodyWithPos(sceneBodies,parentBodies,(uint)num,sceneShapes,compoundMap,cp); 
			sceneBodies[(int)parentBodies[0]].position = new Vector2(0,-screenHeight/2+ 42) * screenScale;
			//親Bodyが決まる

			//主人側
			//親のBodyの現在位置から、主人側Bodyのひとまず置く場所を決める
			Vector2 peoplebase = new Vector2(
				sceneBodies[(int)parentBodies[0]].position.X/screenScale,
				sceneBodies[(int)parentBodies[0]].position.Y/screenScale +  150*standScale);
			//主人側の子オブジェクトとBodyを作る
			//0:f_left1
			//1:f_right1
			//2:f_rotate
			//3:f_unship

			uint step = 0;
			// peoplebase turns the seesaw's new position back into unscaled units and adds 150 ×
			// standScale to Y. The three platform parts are placed from it at X −445.5, +1 and
			// +445.5.
			Vector2 poof_pos;
			poof_pos = new Vector2(peoplebase.X - 445.5f, peoplebase.Y + 77*standScale);
			sceneBodies [numBody] = new PhysicsBody(sceneShapes[2], 10);
			sceneBodies [numBody].position = poof_pos * screenScale;
			sceneBodies [numBody].rotation = 0;
			sceneBodies [numBody].shapeIndex = 2;		
			sceneBodies [numBody].groupFilter = 0xFFFFFFFF;
			// childBodies below expects the next two bodies at index0 + 1 and index0 + 2, so no
			// other body may be created between these three.
			uint index0 = numBody;
			numBody++;
			step++;
			
			poof_pos = new Vector2(peoplebase.X+1, peoplebase.Y + 73.5f*standScale);
			sceneBodies[numBody] = new PhysicsBody(sceneShapes[3], 10);
			sceneBodies[numBody].position = poof_pos * screenScale;
			sceneBodies[numBody].rotation = 0;
			sceneBodies[numBody].shapeIndex = 3;
			sceneBodies[numBody].groupFilter = 0xFFFFFFFF;
			numBody++;
			step++;
			
			poof_pos = new Vector2(peoplebase.X + 445.5f, peoplebase.Y + 74*standScale);
			sceneBodies[numBody] = new PhysicsBody(sceneShapes[4], 10);
			sceneBodies[numBody].position = poof_pos * screenScale;
			sceneBodies[numBody].rotation = 0;
			sceneBodies[numBody].shapeIndex = 4;		
			sceneBodies[numBody].groupFilter = 0xFFFFFFFF;
			numBody++;
			step++;
			uint[] childBodies = new uint[step];
			for (int i = 0; i < step; i++) {
				childBodies[i] = index0 + (uint)i;
			}
			PhysicsBody.MergeBodyWithPos(sceneBodies,childBodies,step,sceneShapes,compoundMap,new Vector2(peoplebase.X,peoplebase.Y + 0*standScale) * screenScale); 
	
			//親と子のJOINTS
			PhysicsBody body1 = sceneBodies[index0];
			// The joint connects the platform's first body to the seesaw's root body at the
			// platform body's current position, using the axis and angle limits set below.
			PhysicsBody body2 = sceneBodies[parentBodies[0]];
			sceneJoints[numJoint] = new PhysicsJoint(body1, body2, body1.position,
             index0, parentBodies[0]);
			sceneJoints[numJoint].axis1Lim = new Vector2(1, 0);
			sceneJoints[numJoint].axis2Lim = new Vector2(0, 1);
			sceneJoints[numJoint].angleLim = 1;
			numJoint++;
			
			//落下物登録
			ImageAsset image   = imageAssetManager.FindImage(@"game_stage3_dodai.png");
			// The platform is also registered as a drop item. It is paired with the base image as
			// a single-frame, center-pivoted sprite, and its only body number is index0.
			PhysicsDropItem item = new PhysicsDropItem(standScale, 0, 0, 0, 0);
			item.Image = image;
			item.SetSize(image.Width, image.Height);
			item.FrameCount = 1;
			item.FrameWidth  = image.Width;
			item.FrameHeight = image.Height;
			item.PivotType = PivotType.MiddleCenter;
			item.isFirstCollision = true;
			item.bodyNumbers.Add((int)index0);
			AddDropItem(item);
			
		}
		
		public override void AddItemBody(Vector2 touchUpPoint, int time, float scale)
		{
			PhysicsDropItem item;
			uint[] itemBodies;
			Vector2 pos;
			// Each case places the current item's parts at fixed offsets from touchUpPoint,
			// multiplied by the item's scale, then by screenScale. For example, item 0 with scale
			// 0.5 and a touch at (400, 300) gets a body at (400, 292.25) × screenScale. Every part
			// gets newFilter and has picking turned off, and the parts are merged around
			// touchUpPoint × screenScale.
			switch(currentItem){
			case 0:
					itemBodies = new uint[1];
					pos = new Vector2(touchUpPoint.X - 0*itemScales[currentItem], touchUpPoint.Y - 15.5f*itemScales[currentItem]);
					sceneBodies[numBody] = new PhysicsBody(sceneShapes[itemShapeIndexes[currentItem]], 20);
					sceneBodies[numBody].position = pos * screenScale;
					sceneBodies[numBody].rotation = 0;
					sceneBodies[numBody].shapeIndex = (uint)itemShapeIndexes[currentItem];
					sceneBodies[numBody].groupFilter = newFilter;
					sceneBodies[numBody].picking = false;
				itemBodies[0] = numBody++;
					PhysicsBody.MergeBodyWithPos(sceneBodies,itemBodies,(uint)itemBodies.Length,sceneShapes,compoundMap,touchUpPoint*screenScale);
					// Single-part items weigh 20; the seventh CreateDropItem argument is 1 for
					// them and 0 for the four-part items.
					item = CreateDropItem(itemImages[currentItem], itemScales[currentItem], itemScores[currentItem], 1, 0, 0, 1,time);
					foreach (var b in itemBodies) {
						item.bodyNumbers.Add((int)b);
					}
				break;
			case 1:
					itemBodies = new uint[1];
					pos = new Vector2(touchUpPoint.X - 10.5f*itemScales[currentItem], touchUpPoint.Y - 43*itemScales[currentItem]);
					sceneBodies[numBody] = new PhysicsBody(sceneShapes[itemShapeIndexes[currentItem]], 20);
					sceneBodies[numBody].position = pos * screenScale;
					sceneBodies[numBody].rotation = 0;
					sceneBodies[numBody].shapeIndex = (uint)itemShapeIndexes[currentItem];
					sceneBodies[numBody].groupFilter = newFilter;
					sceneBodies[numBody].picking = false;
				itemBodies[0] = numBody++;
					PhysicsBody.MergeBodyWithPos(sceneBodies,itemBodies,(uint)itemBodies.Length,sceneShapes,compoundMap,touchUpPoint*screenScale);
					item = CreateDropItem(itemImages[currentItem], itemScales[currentItem], itemScores[currentItem], 1, 0, 0, 1,time);
					foreach (var b in itemBodies) {
						item.bodyNumbers.Add((int)b);
					}
				break;
			case 2:
					// Items 2 and 3 take their four parts from itemShapeIndexes[currentItem] + 0
					// to + 3, matching the four consecutive shapes InitScene made; the parts weigh
					// 4 for item 2 and 5 for item 3.
					itemBodies = new uint[4];
					pos = new Vector2(touchUpPoint.X - 28.5f*itemScales[currentItem], touchUpPoint.Y-118*itemScales[currentItem]);		
					sceneBodies[numBody] = new PhysicsBody(sceneShapes[itemShapeIndexes[currentItem]], 4);
					sceneBodies[numBody].position = pos * screenScale;
					sceneBodies[numBody].rotation = 0;
					sceneBodies[numBody].shapeIndex = (uint)itemShapeIndexes[currentItem];
					sceneBodies[numBody].groupFilter = newFilter;
					sceneBodies[numBody].picking = false;
					itemBodies[0] = numBody++;
				pos.X = touchUpPoint.X - 31.5f*itemScales[currentItem];
				pos.Y = touchUpPoint.Y + 57.5f*itemScales[currentItem];
					sceneBodies[numBody] = new PhysicsBody(sceneShapes[itemShapeIndexes[currentItem]+1], 4);
					sceneBodies[numBody].position = pos * screenScale;
					sceneBodies[numBody].rotation = 0;
					sceneBodies[numBody].shapeIndex = (uint)(itemShapeIndexes[currentItem] + 1);
					sceneBodies[numBody].groupFilter = newFilter;
					sceneBodies[numBody].picking = false;
					itemBodies[1] = numBody++;
				pos.X = touchUpPoint.X - 33*itemScales[currentItem];
				pos.Y = touchUpPoint.Y + 184.5f*itemScales[currentItem];
					sceneBodies[numBody] = new PhysicsBody(sceneShapes[itemShapeIndexes[currentItem]+2], 4);
					sceneBodies[numBody].position = pos * screenScale;
					sceneBodies[numBody].rotation = 0;
					sceneBodies[numBody].shapeIndex = (uint)(itemShapeIndexes[currentItem] + 2);
					sceneBodies[numBody].groupFilter = newFilter;
					sceneBodies[numBody].picking = false;
					itemBodies[2] = numBody++;
				pos.X = touchUpPoint.X + 103*itemScales[currentItem];
				pos.Y = touchUpPoint.Y + 25.5f*itemScales[currentItem];
					sceneBodies[numBody] = new PhysicsBody(sceneShapes[itemShapeIndexes[currentItem]+3], 4);
					sceneBodies[numBody].position = pos * screenScale;
					sceneBodies[numBody].rotation = 0;
					sceneBodies[numBody].shapeIndex = (uint)(itemShapeIndexes[currentItem] + 3);
					sceneBodies[numBody].groupFilter = newFilter;
					sceneBodies[numBody].picking = false;
					itemBodies[3] = numBody++;
					PhysicsBody.MergeBodyWithPos(sceneBodies,itemBodies,(uint)itemBodies.Length,sceneShapes,compoundMap,touchUpPoint*screenScale);
				item = CreateDropItem(itemImages[currentItem], itemScales[currentItem], itemScores[currentItem], 1, 0, 0, 0,time);
				foreach (var b in itemBodies) {
					item.bodyNumbers.Add((int)b);
				}
				break;
			case 3:
					itemBodies = new uint[4];
					pos = new Vector2(touchUpPoint.X - 51.5f*itemScales[currentItem],touchUpPoint.Y -86.5f*itemScales[currentItem]);
					sceneBodies[numBody] = new PhysicsBody(sceneShapes[itemShapeIndexes[currentItem]], 5);
					sceneBodies[numBody].position = pos * screenScale;
					sceneBodies[numBody].rotation = 0;
					sceneBodies[numBody].shapeIndex = (uint)itemShapeIndexes[currentItem];
					sceneBodies[numBody].groupFilter = newFilter;
					sceneBodies[numBody].picking = false;
					itemBodies[0] = numBody++;
				pos.X = touchUpPoint.X + 105*itemScales[currentItem];
				pos.Y = touchUpPoint.Y -125.5f*itemScales[currentItem];
					sceneBodies[numBody] = new PhysicsBody(sceneShapes[itemShapeIndexes[currentItem]+1+0], 5);
					sceneBodies[numBody].position = pos * screenScale;
					sceneBodies[numBody].rotation = 0;
					sceneBodies[numBody].shapeIndex = (uint)(itemShapeIndexes[currentItem] + 1);
					sceneBodies[numBody].groupFilter = newFilter;
					sceneBodies[numBody].picking = false;
					itemBodies[1] = numBody++;
				pos.X = touchUpPoint.X - 59*itemScales[currentItem];
				pos.Y = touchUpPoint.Y + 100*itemScales[currentItem];
					sceneBodies[numBody] = new PhysicsBody(sceneShapes[itemShapeIndexes[currentItem]+2], 5);
					sceneBodies[numBody].position = pos * screenScale;
					sceneBodies[numBody].rotation = 0;
					sceneBodies[numBody].shapeIndex = (uint)(itemShapeIndexes[currentItem] + 2);
					sceneBodies[numBody].groupFilter = newFilter;
					sceneBodies[numBody].picking = false;
					itemBodies[2] = numBody++;
				pos.X = touchUpPoint.X - 28.5f*itemScales[currentItem];
				pos.Y = touchUpPoint.Y + 171*itemScales[currentItem];
					sceneBodies[numBody] = new PhysicsBody(sceneShapes[itemShapeIndexes[currentItem]+3], 5);
					sceneBodies[numBody].position = pos * screenScale;
					sceneBodies[numBody].rotation = 0;
					sceneBodies[numBody].shapeIndex = (uint)(itemShapeIndexes[currentItem] + 3);
					sceneBodies[numBody].groupFilter = newFilter;
					sceneBodies[numBody].picking = false;
					itemBodies[3] = numBody++;
					PhysicsBody.MergeBodyWithPos(sceneBodies,itemBodies,(uint)itemBodies.Length,sceneShapes,compoundMap,touchUpPoint*screenScale);
					item = CreateDropItem(itemImages[currentItem], itemScales[currentItem], itemScores[currentItem], 1, 0, 0, 0,time);
				foreach (var b in itemBodies) {
					item.bodyNumbers.Add((int)b);
				}
				break;
			default:
					// Any other currentItem produces a drop item built with all-zero arguments and
					// no bodies. It is still added, its ItemScore still goes into score, and the
					// next item is still chosen.
					item = new PhysicsDropItem(0, 0, 0, 0, 0);
				break;
			}
			AddDropItem(item);
			
			score += item.ItemScore;
			SetNextItem(time);
		}

	}
}
