/*
 * Sets up one game stage with four droppable items, a rope and a machine, all in a 2D physics
 * scene. The constructor sets the item count and runs InitScene. InitScene loads and sizes the
 * item images, sets scores and rates, and fills the inherited sceneShapes array in a fixed order:
 * stage parts, rope circle, item parts, then item triggers. AddBaseBody then builds bodies from
 * those shapes by index, and SetStartParam sets item types and timing, then asks for the first
 * item. During play, AddItemBody builds the current item's bodies at a touch point, adds its score
 * and requests the next item. The counters numShape, numBody and numJoint are shared across these
 * steps, and many indexes are literal, so the order of additions matters.
 */
using System;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Imaging;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.HighLevel.UI;
using Sce.PlayStation.HighLevel.Physics2D;
namespace Torrifen
{
	public class Stage04
		:	Stage
	{
		/// <summary>
		/// itemNumber is set before InitScene because three things read it: the scale loop, the
		/// SoundManager size and the per-item trigger loop in AddBaseBody. InitScene then runs the
		/// whole stage setup during construction.
		/// </summary>
		public Stage04 ( GameScene scene, float scale, ImageAssetManager manager , int p )
			:	base ( scene, scale, manager, p )
		{
			itemNumber = 4;
			InitScene();
		}

		~Stage04 ()
		{
		}

		public override void ReleaseScene ()
		{
			base.ReleaseScene();
		}
		
		
		/// <summary>
		/// Inits the scene.
		/// </summary>
		public override void InitScene ()
		{
			// The base setup runs first so the inherited arrays and counters are ready.
			// AddBaseBody reads shapes 0 to 5 by literal index, and those indexes match the shapes
			// added below only when numShape starts at 0.
			base.InitScene();
			sceneName = "Stage04";
			
			//Init ItemImage
			itemImages[0] = imageAssetManager.FindImage("game_stage4_01.png");
			itemImages[1] = imageAssetManager.FindImage("game_stage4_02.png");
			itemImages[2] = imageAssetManager.FindImage("game_stage4_03.png");
			itemImages[3] = imageAssetManager.FindImage("game_stage4_04.png");
			
			//Init ItemScale
			for ( int i = 0; i < itemNumber; i++ )
			{
				int w = itemImages[i].Width;
				int h = itemImages[i].Height;
				// The longer side sets the scale. An image 396 by 236 pixels gets Util.itemWidth /
				// 396, so its largest side ends up itemWidth long.
				int l = w > h ? w : h;
				itemScales[i] = Util.itemWidth / l;
			}
			// Items 2 and 3 are the Torrifen types in SetStartParam, and they get
			// Util.torrifenScale on top of the fit-to-width scale. The item shapes below are built
			// with these final scales, so this must come before them.
			itemScales[2] *= Util.torrifenScale;
			itemScales[3] *= Util.torrifenScale;
			
			//StandScale
			standScale = 1.0f;
			
			//ItemScore
			itemScores[0] = 10;
			itemScores[1] = 10;
			itemScores[2] = 50;
			itemScores[3] = 50;
			
			//ItemRates
			itemRates[0] = 40;
			itemRates[1] = 80;
			itemRates[2] = 90;
			itemRates[3] = 100;
			
			//SoundManager
			soundManager = new SoundManager(itemNumber);
			
			//SceneShape		
			Vector2 pickupPoint = new Vector2(screenWidth/2, 35);
			// Shape 0 is built from a point vector scaled to the screen and backs the heavy anchor
			// body that AddBaseBody creates first.
			sceneShapes[numShape++] = new PhysicsShape(pickupPoint*screenScale);
			
			Vector2 ropeUpPoint = new Vector2(screenWidth/2, 100*screenScale);
			// Shape 1 backs the trigger body whose index AddBaseBody stores in triggerIndex.
			sceneShapes[numShape++] = new PhysicsShape(ropeUpPoint);
			
			Vector2[] standPoints = new Vector2[4];
			standPoints[0] = new Vector2(6.0f,298.0f);
			standPoints[1] = new Vector2(1.0f,322.0f);
			standPoints[2] = new Vector2(438.0f,341.0f);
			standPoints[3] = new Vector2(418.0f,309.0f);
			// Shapes 2, 3 and 4 are adjacent outlines: 2 and 3 share vertex (438,341), and 3 and 4
			// share (487,341). AddBaseBody uses them as the beam and the two tire parts of the
			// merged machine.
			sceneShapes[numShape++] = makePhysicsShape(standPoints,standScale);

			standPoints = new Vector2[6];
			standPoints[0] = new Vector2(464.0f,1.0f);
			standPoints[1] = new Vector2(428.0f,41.0f);
			standPoints[2] = new Vector2(366.0f,223.0f);
			standPoints[3] = new Vector2(438.0f,341.0f);
			standPoints[4] = new Vector2(487.0f,341.0f);
			standPoints[5] = new Vector2(552.0f,218.0f);
			sceneShapes[numShape++] = makePhysicsShape(standPoints,standScale);

			standPoints = new Vector2[4];
			standPoints[0] = new Vector2(505.0f,307.0f);
			standPoints[1] = new Vector2(487.0f,341.0f);
			standPoints[2] = new Vector2(930.0f,319.0f);
			standPoints[3] = new Vector2(922.0f,294.0f);
			sceneShapes[numShape++] = makePhysicsShape(standPoints,standScale);

			float circleR = 10;
			// Shape 5 is a circle of radius 10, scaled by standScale and screenScale, and all ten
			// rope bodies in AddBaseBody reuse it.
			sceneShapes[numShape++] = new PhysicsShape(circleR*standScale*screenScale);
			
			// idx walks the item numbers. itemShapeIndexes stores only the first shape of each
			// item, and AddItemBody reaches later parts by adding 1, 2 or 3 to it, so each item's
			// parts must be added back to back.
			int idx = 0;
			
			//ItemShape
			standPoints = new Vector2[]{
				new Vector2(91,6),
				new Vector2(2,234),
				new Vector2(394,234),
				new Vector2(323,6)
			};
			sceneShapes[numShape] =
				makePhysicsShape(standPoints,itemScales[idx]);
			// With numShape starting at 0, item 0 gets shape 6 and item 1 gets shape 7.
			itemShapeIndexes[idx] = numShape;
			numShape++;
			idx++;

			standPoints = new Vector2[]{
				new Vector2(3,33),
				new Vector2(3,368),
				new Vector2(395,368),
				new Vector2(395,33)
			};
			
			sceneShapes[numShape] =
				makePhysicsShape(standPoints,itemScales[idx]);
			itemShapeIndexes[idx] = numShape;
			numShape++;
			idx++;

			standPoints = new Vector2[]{
				new Vector2(47f,267f),
				new Vector2(5f,328f),
				new Vector2(9f,491f),
				new Vector2(208f,498f),
				new Vector2(234f,339f),
				new Vector2(184f,258f),
			};
			
			// Item 2 is split into three polygons. idx stays at 2 until all three are added,
			// giving the consecutive run that case 2 of AddItemBody reads as index, index+1 and
			// index+2. The parts share vertices such as (47,267) and (96,110), so they form one
			// outline.
			sceneShapes[numShape] =
				makePhysicsShape(standPoints,itemScales[idx]);
			itemShapeIndexes[idx] = numShape;
			numShape++;
			
			standPoints = new Vector2[]{
				new Vector2(96,110),
				new Vector2(3,218),
				new Vector2(47,267),
				new Vector2(184,258),
				new Vector2(257,215),
				new Vector2(246,152)
			};
			
			sceneShapes[numShape] =
				makePhysicsShape(standPoints,itemScales[idx]);
			numShape++;
			
			standPoints = new Vector2[]{
				new Vector2(98,1),
				new Vector2(96,110),
				new Vector2(136,119),
				new Vector2(134,2)
			};
			
			sceneShapes[numShape] =
				makePhysicsShape(standPoints,itemScales[idx]);
			numShape++;
			
			// idx advances only after item 2's third part, so item 3's first shape gets the next
			// recorded index.
			idx++;

			standPoints = new Vector2[]{
				new Vector2(159f,96f),
				new Vector2(96f,147f),
				new Vector2(82f,276f),
				new Vector2(235f,269f),
				new Vector2(277f,183f),
				new Vector2(232f,115f),
			};
			
			// Item 3 has four parts, read by case 3 of AddItemBody as index through index+3.
			// Neighbouring parts share vertices such as (235,269), (240,427) and (232,115).
			sceneShapes[numShape] = makePhysicsShape(standPoints,itemScales[idx]);
			itemShapeIndexes[idx] = numShape;
			numShape++;

			standPoints = new Vector2[]{
				new Vector2(82f,276f),
				new Vector2(1f,341f),
				new Vector2(149f,499f),
				new Vector2(240f,427f),
				new Vector2(235f,269f),
			};
			
			sceneShapes[numShape] = makePhysicsShape(standPoints,itemScales[idx]);
			numShape++;
			
			standPoints = new Vector2[]{
				new Vector2(237,298f),
				new Vector2(240,427f),
				new Vector2(309,479),
				new Vector2(377,245),
			};
			
			sceneShapes[numShape] = makePhysicsShape(standPoints,itemScales[idx]);
			numShape++;
			
			standPoints = new Vector2[]{
				new Vector2(186,1f),
				new Vector2(159,96f),
				new Vector2(232,115f),
				new Vector2(282,2f)
			};
			
			sceneShapes[numShape] =
				makePhysicsShape(standPoints,itemScales[idx]);
			numShape++;
			
			// Trigger shapes come last, one per item, with idx restarted at 0.
			// itemTriggerShapeIndexes feeds the trigger-body loop in AddBaseBody. Item 0 reuses
			// its collision outline as its trigger.
			idx= 0;
			standPoints = new Vector2[]{
				new Vector2(91,6),
				new Vector2(2,234),
				new Vector2(394,234),
				new Vector2(323,6)
			};
			sceneShapes[numShape] =
				makePhysicsShape(standPoints,itemScales[idx]);
			// hint is set to 1 on the polygon triggers of items 0, 2 and 3, but not on item 1's
			// point-built trigger.
			sceneShapes[numShape].hint = 1;
			itemTriggerShapeIndexes[idx] = numShape;
			numShape++;
			idx++;
			
			Vector2 triggerPoint = new Vector2(188,158);
			sceneShapes[numShape] =
				new PhysicsShape(triggerPoint*screenScale*itemScales[idx]);
			itemTriggerShapeIndexes[idx] = numShape;
			numShape++;
			idx++;
			standPoints = new Vector2[]{
				new Vector2(113f,1f),
				new Vector2(1f,488f),
				new Vector2(210f,490f),
				new Vector2(256,179),
				
			};
			// A single polygon spans the whole of item 2, so its trigger is one shape even though
			// its body has three parts.
			sceneShapes[numShape] =
				makePhysicsShape(standPoints,itemScales[idx]);
			sceneShapes[numShape].hint = 1;
			itemTriggerShapeIndexes[idx] = numShape;
			numShape++;
			idx++;
			standPoints = new Vector2[]{
				new Vector2(198,1),
				new Vector2(1,347),
				new Vector2(140,499),
				new Vector2(313,462),
				new Vector2(379,254),
				new Vector2(261,1f)
			};
			// Item 3's trigger is likewise one six-point outline covering all four body parts.
			sceneShapes[numShape] =
				makePhysicsShape(standPoints,itemScales[idx]);
			sceneShapes[numShape].hint = 1;
			itemTriggerShapeIndexes[idx] = numShape;
			// After this the shape table is complete. AddBaseBody then builds bodies from it by
			// the recorded indexes, and SetStartParam, which requests the first item, runs only
			// once all fixed bodies exist.
			numShape++;
			
			//Init baseBody
			AddBaseBody();
		
			//stageの固有パラメータをセットし再生スタート	
			SetStartParam();
		}

		
		/// <summary>
		/// Items 0 and 1 are Normal, and items 2 and 3 are Torrifen, matching the extra scale given
		/// to 2 and 3 in InitScene. Generation starts only at the end, with SetNextItem(0).
		/// </summary>
		public override void SetStartParam()
		{
			//ItemType　
			itemTypeList.Add(0, ItemType.Normal);
			itemTypeList.Add(1, ItemType.Normal);
			itemTypeList.Add(2, ItemType.Torrifen);
			itemTypeList.Add(3, ItemType.Torrifen);
			
			//itemTorrifenList
			itemTorrifenList.Add(2);
			// The Torrifen sequence alternates items 2 and 3, six entries in all. Its Count
			// divides the span timeLimit minus Util.sec(20) to give torrifenPeriod, so adding or
			// removing entries changes that period.
			itemTorrifenList.Add(3);
			itemTorrifenList.Add(2);
			itemTorrifenList.Add(3);
			itemTorrifenList.Add(2);
			itemTorrifenList.Add(3);
			
			//timelimit
			timeLimit = Util.sec(30);
			
			//torrifenPeriods
			torrifenPeriod = (timeLimit - Util.sec(20))/(itemTorrifenList.Count);
			
			//isTorrifenAppear
			isTorrifenAppear = true;
			
			//GenerateItem
			SetNextItem(0);
		}
		
		
		/// <summary>
		/// Builds the fixed bodies in order: the anchor, the trigger from shape 1, one trigger per
		/// item, a ten-body rope compound, and a three-part machine compound joined to the rope. It
		/// ends by registering a drop item that draws the machine image on the beam body.
		/// </summary>
		public override void AddBaseBody ()
		{
			// A mass of 1.0e37 is so large that contacts barely move this body. It is placed at
			// (0, -screenHeight/2) in screen-scaled units.
			sceneBodies[numBody] = new PhysicsBody(sceneShapes[0],
			                                       1.0e37f);
			sceneBodies[numBody].position = new Vector2(0,-screenHeight/2)*screenScale;
			sceneBodies[numBody].rotation = 0;
			sceneBodies[numBody].shapeIndex = 0;
			sceneBodies[numBody].groupFilter = 1;
			numBody++;
			
			sceneBodies[numBody] = new PhysicsBody(sceneShapes[1], 1.0f);
			sceneBodies[numBody].position = 
				new Vector2(0,screenHeight)*screenScale;
			sceneBodies[numBody].rotation = 0;
			sceneBodies[numBody].shapeIndex = 1;
			sceneBodies[numBody].groupFilter = 2;
			sceneBodies[numBody].SetBodyTrigger();
			triggerIndex = numBody;
			numBody++;

			// One trigger body per item, all at the origin. shapeIndex must name the same trigger
			// shape, and itemTriggerBodyIndexes lets other code find each item's trigger body.
			for ( int i = 0; i< itemNumber;i++ )
			{
				sceneBodies[numBody] = 
					new PhysicsBody(sceneShapes[itemTriggerShapeIndexes[i]], 1.0f);
				sceneBodies[numBody].position = 
					new Vector2(0,0);
				sceneBodies[numBody].rotation = 0;
				sceneBodies[numBody].shapeIndex = (uint)itemTriggerShapeIndexes[i];
				sceneBodies[numBody].SetBodyTrigger();
				itemTriggerBodyIndexes[i] = numBody;
				numBody++;
				
				
			}

			
			// Eight circle bodies sit on an arc of radius 150 around (0,182), and two end bodies
			// are added afterwards. ropeIndexes has room for all ten.
			int ropeIndexNo = 8;
			uint[] ropeIndexes = new uint[ropeIndexNo+2];
			
			for ( int i = 0 ; i < ropeIndexNo; i++ )
			{
				// The second PhysicsBody argument is the mass. The first pair (i = 0 and 1) weighs
				// 40, and the rest weigh 10.
				float rodiusRatio = 10.0f;
				if ( i== 0 || i== 1 )
				{
					rodiusRatio = 40.0f;
				}
				double angleFixStart = -Math.PI/2;


				double angleFixMove = 0.0;
				// Even i lies on one side of the start angle -π/2 and odd i mirrors it, each pair
				// π/10 further out. So i=0 is at +π/40, i=1 at -π/40, i=2 at +(π/40+π/10), and i=6
				// and 7 at ±(π/40+3π/10), about ±58.5°.
				if ((i+1)%2 == 0) {
					angleFixMove = -(Math.PI/40 + Math.PI/10	* (float)Math.Floor((double)(i) / 2));
				} else {
					angleFixMove = (Math.PI/40 + Math.PI/10
						* (float)Math.Floor((double)(i) / 2.0));
				}


				// For i = 0 this is about (11.8, 32.5) before screenScale: 150·cos(-π/2+π/40) and
				// 150·sin(-π/2+π/40)+182.
				Vector2 ropePos = new Vector2(
				    150.0f*(float)Math.Cos(angleFixStart + angleFixMove),
				    150.0f*(float)Math.Sin(angleFixStart + angleFixMove) + 182.0f);
			

			
				sceneBodies[numBody] = new PhysicsBody(sceneShapes[5], rodiusRatio);
				sceneBodies[numBody].position = ropePos*screenScale;
				sceneBodies[numBody].rotation = 0;
				sceneBodies[numBody].shapeIndex = 5;
				sceneBodies[numBody].groupFilter = 1;
				ropeIndexes[i]= (uint)numBody;
				numBody++;
			}
			
			// Two end bodies extend the arc. numBody-2 is the i=6 body on the first pass and the
			// i=7 body on the second, so each copy moves 200·screenScale further out on its own
			// side and 55·screenScale along Y.
			for ( int i = 0 ; i < 2 ; i++ )
			{
				sceneBodies[numBody] = new PhysicsBody(sceneShapes[5], 10);
				sceneBodies[numBody].position = sceneBodies[numBody-2].position;
				sceneBodies[numBody].position.X += 200*screenScale*(i==0?1:-1);
				sceneBodies[numBody].position.Y += 55*screenScale;
				sceneBodies[numBody].rotation = 0;
				sceneBodies[numBody].shapeIndex = 5;
				sceneBodies[numBody].groupFilter = 1;
				ropeIndexes[ropeIndexNo+i] = (uint)numBody;
				numBody++;
			}
			
			// The count now includes the two end bodies, so the merge covers all ten.
			ropeIndexNo += 2;
			
			
			// The rope merge is anchored at x = 0 and the first rope body's Y.
			Vector2 posTerm = sceneBodies[(int)ropeIndexes[0]].position;
			Vector2 ropePos1 = new Vector2(0,posTerm.Y);
			
			// After the merge, only ropeIndexes[0] is moved, read and joined, so that body serves
			// as the handle for the whole rope.
			PhysicsBody.MergeBodyWithPos(sceneBodies, ropeIndexes, (uint)ropeIndexNo, 
			                             sceneShapes, compoundMap, ropePos1);

			// This position is the reference for the machine. machinePos is this position divided
			// back by screenScale, plus 310·standScale in Y.
			sceneBodies[(int)ropeIndexes[0]].position =
				new Vector2(0, -screenHeight/2 + 42) * screenScale;

			Vector2 machinePos =  new Vector2(sceneBodies[(int)ropeIndexes[0]].position.X/screenScale , sceneBodies[(int)ropeIndexes[0]].position.Y/screenScale + 310*standScale);
			uint compoundNo = 0;

			
			// The beam, left tire and right tire are created back to back from shapes 2, 3 and 4.
			// Their offsets from machinePos, times standScale, are (-250,-65), (-10,58.5) and
			// (245.5,-62.5). compoundNo counts them.
			Vector2 beamPoint = new Vector2(machinePos.X - 250*standScale,machinePos.Y -65*standScale);
			sceneBodies[numBody] = new PhysicsBody(sceneShapes[2], 10);
			sceneBodies[numBody].position = beamPoint*screenScale;
			sceneBodies[numBody].rotation = 0;
			sceneBodies[numBody].shapeIndex = 2;
			sceneBodies[numBody].groupFilter = uint.MaxValue;
			uint beamIndex = (uint)numBody;
			numBody++;
			compoundNo++;

			
			Vector2 tireLeftPoint = new Vector2(machinePos.X -10*standScale,
			                                    machinePos.Y +58.5f*standScale);
		
			sceneBodies[numBody] = new PhysicsBody(sceneShapes[3], 10);
			sceneBodies[numBody].position = tireLeftPoint*screenScale;
			sceneBodies[numBody].rotation = 0;
			sceneBodies[numBody].shapeIndex = 3;
			sceneBodies[numBody].groupFilter = uint.MaxValue;
			numBody++;
			compoundNo++;			
			
			Vector2 tireRightPoint = new Vector2(machinePos.X+245.5f*standScale,machinePos.Y-62.5f*standScale);
			sceneBodies[numBody] = new PhysicsBody(sceneShapes[4], 10);
			sceneBodies[numBody].position = tireRightPoint*screenScale;
			sceneBodies[numBody].rotation = 0;
			sceneBodies[numBody].shapeIndex = 4;
			sceneBodies[numBody].groupFilter = uint.MaxValue;
			numBody++;
			compoundNo++;			


			// tmpC lists beamIndex, beamIndex+1 and beamIndex+2, which name the three machine
			// bodies only because they were added consecutively.
			uint[] tmpC = new uint[compoundNo];
			for(int i =0; i < compoundNo ; i++ ){tmpC[i]= beamIndex + (uint)(i);}
			PhysicsBody.MergeBodyWithPos(sceneBodies, tmpC, compoundNo, 
			                             sceneShapes, compoundMap, new Vector2(machinePos.X,machinePos.Y)*screenScale);

			PhysicsBody beamBody = sceneBodies[beamIndex];
			PhysicsBody ropeBody = sceneBodies[ropeIndexes[0]];
			

			// Joins the merged machine's beam body to the rope handle at the beam's position,
			// recording both body indexes. The axis and angle limits are set on the joint right
			// after.
			sceneJoints[numJoint] = new PhysicsJoint(beamBody,ropeBody,beamBody.position,beamIndex,ropeIndexes[0]);
			sceneJoints[numJoint].axis1Lim = new Vector2(1,0);
			sceneJoints[numJoint].axis2Lim = new Vector2(0,1);
			sceneJoints[numJoint].angleLim = 1;
			numJoint++;
			
			/*device*/
			
			ImageAsset image = Stage.imageAssetManager.FindImage("game_stage4_dodai.png");
			// A one-frame drop item showing the whole machine image, centred on its pivot. It is
			// tied to the beam body through bodyNumbers, and isFirstCollision starts true.
			PhysicsDropItem item = new PhysicsDropItem(standScale, 0, 0.0f, 0.0f, 0);
			item.Image = image;
			item.SetSize(image.Width, image.Height);
			item.FrameCount = 1;
			item.FrameWidth = image.Width;
			item.FrameHeight = image.Height;
			item.PivotType = PivotType.MiddleCenter;
			item.isFirstCollision = true;
			
			item.bodyNumbers.Add((int)beamIndex);
			
			// Registered through the same AddDropItem call used for items the player drops.
			AddDropItem(item);

		}
		
		/// <summary>
		/// Each case builds the current item's bodies from its consecutive shapes at offsets scaled
		/// by the item scale. It merges them anchored at the touch point and wraps their indexes in
		/// a drop item. That item is then added, its score counted and the next item chosen. The
		/// loop body ends in break, so it runs once per call.
		/// </summary>
		public override void AddItemBody (Sce.PlayStation.Core.Vector2 touchUpPoint, int time, float scale)
		{
			PhysicsDropItem currentDropItem;
			
		
			while (true)
			{
				switch ( currentItem )
				{
					
				case 0:
					uint[] meteoIndexes = new uint[1];
					
					// Offsets are unscaled units times the item scale, and then the whole point is
					// multiplied by screenScale. With an item scale of 0.25, 0.625 is added to X
					// and Y before screen scaling.
					Vector2 circlePoint = new Vector2(touchUpPoint.X+(float)(2.5*itemScales[currentItem]) , touchUpPoint.Y +(float)(2.5*itemScales[currentItem]));
					sceneBodies[numBody] = new PhysicsBody(sceneShapes[itemShapeIndexes[currentItem]], 20);
					sceneBodies[numBody].position = circlePoint*screenScale;
					sceneBodies[numBody].rotation = 0;
					sceneBodies[numBody].shapeIndex = (uint)itemShapeIndexes[currentItem];
					// Every body of a dropped item gets newFilter from the base stage as its group
					// filter.
					sceneBodies[numBody].groupFilter = newFilter;
					sceneBodies[numBody].picking = false;
					meteoIndexes[0] = (uint)numBody;
					numBody++;
					
					// The merge is anchored at the screen-scaled touch point for each item type.
					PhysicsBody.MergeBodyWithPos(sceneBodies, meteoIndexes, (uint)meteoIndexes.Length,
					                             sceneShapes, compoundMap, new Vector2(touchUpPoint.X,touchUpPoint.Y)*screenScale);
					
					// Items 0 and 1 pass 1 as the seventh argument, while the multi-part items 2
					// and 3 pass 0.
					currentDropItem = CreateDropItem(itemImages[currentItem],itemScales[currentItem],itemScores[currentItem],1,0,0,1,time);
					
					foreach (uint number in meteoIndexes)
					{
						currentDropItem.bodyNumbers.Add((int)number);
					}
					
					break;
				case 1:

					uint[] band4Indexes = new uint[1];
					
					Vector2 rectPoint = new Vector2(touchUpPoint.X-1*itemScales[currentItem] , touchUpPoint.Y -11.5f*itemScales[currentItem]);
					sceneBodies[numBody] = new PhysicsBody(sceneShapes[itemShapeIndexes[currentItem]], 20);
					sceneBodies[numBody].position = rectPoint*screenScale;
					sceneBodies[numBody].rotation = 0;
					sceneBodies[numBody].shapeIndex = (uint)itemShapeIndexes[currentItem];
					sceneBodies[numBody].groupFilter = newFilter;
					sceneBodies[numBody].picking = false;
					band4Indexes[0] = (uint)numBody;
					numBody++;
					
					PhysicsBody.MergeBodyWithPos(sceneBodies, band4Indexes, (uint)band4Indexes.Length,
					                             sceneShapes, compoundMap, new Vector2(touchUpPoint.X,touchUpPoint.Y)*screenScale);
					
					currentDropItem = CreateDropItem(itemImages[currentItem],itemScales[currentItem],itemScores[currentItem],1,0,0,1,time);
					
					foreach (uint number in band4Indexes)
					{
						currentDropItem.bodyNumbers.Add((int)number);
					}
					
					break;
				case 2:
					uint[] band1Indexes = new uint[3];
					
					Vector2 rect1Point = new Vector2(touchUpPoint.X-(float)(14.5)*itemScales[currentItem] , touchUpPoint.Y -(float)(113.5)*itemScales[currentItem]);
					// Item 2's three parts use shapes index, +1 and +2, each with mass 5.3. They
					// sit at (-14.5,-113.5), (9.5,47) and (-13,192) times the item scale from the
					// touch point.
					sceneBodies[numBody] = new PhysicsBody(sceneShapes[itemShapeIndexes[currentItem]], 5.3f);
					sceneBodies[numBody].position = rect1Point*screenScale;
					sceneBodies[numBody].rotation = 0;
					sceneBodies[numBody].shapeIndex = (uint)itemShapeIndexes[currentItem];
					sceneBodies[numBody].groupFilter = newFilter;
					sceneBodies[numBody].picking = false;
					band1Indexes[0] = (uint)numBody;
					numBody++;

					
					rect1Point.X = touchUpPoint.X+(float)(9.5)*itemScales[currentItem];
					rect1Point.Y = touchUpPoint.Y +(float)(47)*itemScales[currentItem];
					sceneBodies[numBody] = new PhysicsBody(sceneShapes[itemShapeIndexes[currentItem]+1], 5.3f);
					sceneBodies[numBody].position = rect1Point*screenScale;
					sceneBodies[numBody].rotation = 0;
					sceneBodies[numBody].shapeIndex = (uint)(itemShapeIndexes[currentItem]+1);
					sceneBodies[numBody].groupFilter = newFilter;
					sceneBodies[numBody].picking = false;
					band1Indexes[1] = (uint)numBody;
					numBody++;


					rect1Point.X = touchUpPoint.X-(float)(13)*itemScales[currentItem];
					rect1Point.Y = touchUpPoint.Y +(float)(192)*itemScales[currentItem];
					sceneBodies[numBody] = new PhysicsBody(sceneShapes[itemShapeIndexes[currentItem]+2], 5.3f);
					sceneBodies[numBody].position = rect1Point*screenScale;
					sceneBodies[numBody].rotation = 0;
					sceneBodies[numBody].shapeIndex = (uint)(itemShapeIndexes[currentItem]+2);
					sceneBodies[numBody].groupFilter = newFilter;
					sceneBodies[numBody].picking = false;
					band1Indexes[2] = (uint)numBody;
					numBody++;

					
					PhysicsBody.MergeBodyWithPos(sceneBodies, band1Indexes, (uint)band1Indexes.Length,
					                             sceneShapes, compoundMap, new Vector2(touchUpPoint.X,touchUpPoint.Y)*screenScale);
					
					currentDropItem = CreateDropItem(itemImages[currentItem],itemScales[currentItem],itemScores[currentItem],1,0,0,0,time);
					
					foreach (uint number in band1Indexes)
					{
						currentDropItem.bodyNumbers.Add((int)number);
					}
					
					break;
				case 3:
					uint[] band2Indexes = new uint[4];
					
					Vector2 rect2Point = new Vector2(touchUpPoint.X-(float)(14f)*itemScales[currentItem] , touchUpPoint.Y +(float)(69f)*itemScales[currentItem]);
					// Item 3's four parts use shapes index through +3, each with mass 5. Their
					// offsets are (-14,69), (-53,-112), (96.5,-112) and (20.5,196.5) times the
					// item scale.
					sceneBodies[numBody] = new PhysicsBody(sceneShapes[itemShapeIndexes[currentItem]], 5);
					sceneBodies[numBody].position = rect2Point*screenScale;
					sceneBodies[numBody].rotation = 0;
					sceneBodies[numBody].shapeIndex = (uint)itemShapeIndexes[currentItem];
					sceneBodies[numBody].groupFilter = newFilter;
					sceneBodies[numBody].picking = false;
					band2Indexes[0] = (uint)numBody;
					numBody++;

					rect2Point.X = touchUpPoint.X-(float)(53)*itemScales[currentItem];
					rect2Point.Y = touchUpPoint.Y -(float)(112)*itemScales[currentItem];
					sceneBodies[numBody] = new PhysicsBody(sceneShapes[itemShapeIndexes[currentItem]+1], 5);
					sceneBodies[numBody].position = rect2Point*screenScale;
					sceneBodies[numBody].rotation = 0;
					sceneBodies[numBody].shapeIndex = (uint)(itemShapeIndexes[currentItem]+1);
					sceneBodies[numBody].groupFilter = newFilter;
					sceneBodies[numBody].picking = false;
					band2Indexes[1] = (uint)numBody;
					numBody++;


					rect2Point.X = touchUpPoint.X+(float)(96.5)*itemScales[currentItem];
					rect2Point.Y = touchUpPoint.Y -(float)(112)*itemScales[currentItem];
					sceneBodies[numBody] = new PhysicsBody(sceneShapes[itemShapeIndexes[currentItem]+2], 5);
					sceneBodies[numBody].position = rect2Point*screenScale;
					sceneBodies[numBody].rotation = 0;
					sceneBodies[numBody].shapeIndex = (uint)(itemShapeIndexes[currentItem]+2);
					sceneBodies[numBody].groupFilter = newFilter;
					sceneBodies[numBody].picking = false;
					band2Indexes[2] = (uint)numBody;
					numBody++;


					rect2Point.X = touchUpPoint.X +(float)(20.5)*itemScales[currentItem];
					rect2Point.Y = touchUpPoint.Y +(float)(196.5)*itemScales[currentItem];
					sceneBodies[numBody] = new PhysicsBody(sceneShapes[itemShapeIndexes[currentItem]+3], 5);
					sceneBodies[numBody].position = rect2Point*screenScale;
					sceneBodies[numBody].rotation = 0;
					sceneBodies[numBody].shapeIndex = (uint)(itemShapeIndexes[currentItem]+3);
					sceneBodies[numBody].groupFilter = newFilter;
					sceneBodies[numBody].picking = false;
					band2Indexes[3] = (uint)numBody;
					numBody++;

					
					PhysicsBody.MergeBodyWithPos(sceneBodies, band2Indexes, (uint)band2Indexes.Length,
					                             sceneShapes, compoundMap, new Vector2(touchUpPoint.X,touchUpPoint.Y)*screenScale);
					
					currentDropItem = CreateDropItem(itemImages[currentItem],itemScales[currentItem],itemScores[currentItem],1,0,0,0,time);
					
					foreach (uint number in band2Indexes)
					{
						currentDropItem.bodyNumbers.Add((int)number);
					}
					
					break;
				default:
					// Any other currentItem gets a PhysicsDropItem with no bodies, which is still
					// added and its ItemScore still counted.
					currentDropItem = new PhysicsDropItem(0, 0, 0,0,0);
					break;
				}
				
				AddDropItem(currentDropItem);
				// score grows by each drop item's ItemScore as soon as the item is placed.
				score += currentDropItem.ItemScore;
				
				
				// The next item is requested with the drop time only after this one is registered.
				SetNextItem(time);
				break;
			}
		}


	}
}
