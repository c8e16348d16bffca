/*
 * Sets up a physics stage and handles each drop in it. InitScene loads and sizes four item images
 * and builds every collision and trigger shape up front, in a fixed order. AddBaseBody turns the
 * first seven shapes into bodies by hard-coded index: an immovable base, a bottom trigger, one
 * trigger per item, a ten-piece arc merged into one body, and a four-part assembly merged and
 * jointed to that arc. SetStartParam then sets the item types, the special-item queue and the
 * timing. After setup, AddItemBody runs once per drop: it builds the bodies for currentItem at the
 * release point, merges them, wraps them in a drop item, adds the score and advances to the next
 * item.
 */
using System;
using Sce.PlayStation.Core;
using Sce.PlayStation.HighLevel.UI;
using Sce.PlayStation.HighLevel.Physics2D;
using Math = System.Math;

namespace Torrifen
{
	public class Stage05 : Stage
	{
		/// <summary>
		/// itemNumber has to be set before InitScene runs. The image scale loop and the
		/// trigger-body loop in AddBaseBody both iterate up to it.
		/// </summary>
		public Stage05(GameScene scene,float scale, ImageAssetManager manager, int p) : base(scene,scale,manager,p){
			itemNumber = 4;
			InitScene ();
		}
		~Stage05() {
			
		}
		
		public override void ReleaseScene(){
			base.ReleaseScene();
		}
		
		public override void InitScene() {
			base.InitScene();
			sceneName = "Stage05";
			
			// Slots 0–3 here match the currentItem cases in AddItemBody and the keys given to
			// itemTypeList in SetStartParam.
			itemImages[0] = imageAssetManager.FindImage("game_stage5_01.png");
			itemImages[1] = imageAssetManager.FindImage("game_stage5_02.png");
			itemImages[2] = imageAssetManager.FindImage("game_stage5_03.png");
			itemImages[3] = imageAssetManager.FindImage("game_stage5_04.png");
			
			// Each scale makes the image's larger side map to Util.itemWidth. For example, an
			// image 400 wide and 300 tall gets Util.itemWidth/400, and an image 200 wide and 500
			// tall gets Util.itemWidth/500.
			for(int i=0;i<itemNumber;i++) {
				int width = itemImages[i].Width;
				int height = itemImages[i].Height;
				int max = (width > height) ? width : height;
				itemScales[i] = Util.itemWidth/max;
			}
			// The extra factor for items 2 and 3 must be applied before the item shapes below are
			// built, because makePhysicsShape reads itemScales.
			itemScales[2] *= Util.torrifenScale;
			itemScales[3] *= Util.torrifenScale;
			// With standScale at 1, the base-assembly polygons and the placement offsets in
			// AddBaseBody are used at their raw size before screen scaling.
			standScale = 1.0f;
			
			itemScores[0] = 10;
			itemScores[1] = 10;
			itemScores[2] = 50;
			itemScores[3] = 50;
			
			// The values rise to 100. They are only stored here.
			itemRates[0] = 40;
			itemRates[1] = 80;
			itemRates[2] = 90;
			itemRates[3] = 100;
			
			soundManager = new SoundManager(5);
			
			//画面上部の障害物
			//光
			Vector2 up0;
			// The order of these first shapes is a rule: AddBaseBody uses shape 0 for the heavy
			// base body and shape 1 for the bottom trigger.
			up0 = new Vector2(screenWidth/2, 35);
			sceneShapes[numShape++] = new PhysicsShape(up0*screenScale);
			//吸盤
			Vector2 up1;
			up1 = new Vector2(screenWidth/2, 100*screenScale);
			sceneShapes[numShape++] = new PhysicsShape(up1);
			
			// Shapes 2–5 become the four parts of the base assembly, in that order. Each polygon
			// starts at the last vertex of the one before it, e.g. (364,186), (589,184) and
			// (683,178), so neighbouring parts meet at a shared point.
			Vector2[] upPoint0 = new Vector2[4];
			upPoint0[0] = new Vector2(11,111);
			upPoint0[1] = new Vector2(4,147);
			upPoint0[2] = new Vector2(364,186);
			upPoint0[3] = new Vector2(369,138);
			sceneShapes[numShape++] = makePhysicsShape(upPoint0,standScale);
			Vector2[] upPoint1 = new Vector2[4];
			upPoint1[0] = new Vector2(364,186);
			upPoint1[1] = new Vector2(389,3);
			upPoint1[2] = new Vector2(544,4);
			upPoint1[3] = new Vector2(589,184);
			sceneShapes[numShape++] = makePhysicsShape(upPoint1,standScale);
			Vector2[] upPoint2 = new Vector2[4];
			upPoint2[0] = new Vector2(589,184);
			upPoint2[1] = new Vector2(575,134);
			upPoint2[2] = new Vector2(732,125);
			upPoint2[3] = new Vector2(683,178);
			sceneShapes[numShape++] = makePhysicsShape(upPoint2,standScale);
			Vector2[] upPoint3 = new Vector2[5];
			upPoint3[0] = new Vector2(683,178);
			upPoint3[1] = new Vector2(766,91);
			upPoint3[2] = new Vector2(889,87);
			upPoint3[3] = new Vector2(930,110);
			upPoint3[4] = new Vector2(891,156);
			sceneShapes[numShape++] = makePhysicsShape(upPoint3,standScale);
			
			//土台想定物
			float radius = 10f;
			// This is shape 6. All ten arc pieces in AddBaseBody reuse it, so its size sets the
			// size of every piece.
			sceneShapes[numShape++] = new PhysicsShape(radius*standScale*screenScale);
			
			// index counts items, not shapes. Items 2 and 3 each take three consecutive shape
			// slots, but itemShapeIndexes records only the first. AddItemBody reaches the others
			// with +1 and +2, so no shape may be inserted between them.
			int index = 0;
			
			//地面
			Vector2[] point = new Vector2[4];
			point[0] = new Vector2(20,5);
			point[1] = new Vector2(20,469);
			point[2] = new Vector2(387,469);
			point[3] = new Vector2(387,5);
			
			sceneShapes[numShape] = makePhysicsShape(point,itemScales[index]);
			itemShapeIndexes[index] = numShape++;
			
			index++;
			
			//本
			point = new Vector2[6];
			point[0] = new Vector2(107,4);
			point[1] = new Vector2(15,275);
			point[2] = new Vector2(15,422);
			point[3] = new Vector2(385,422);
			point[4] = new Vector2(385,281);
			point[5] = new Vector2(294,4);
			
			sceneShapes[numShape] = makePhysicsShape(point,itemScales[index]);
			itemShapeIndexes[index] = numShape++;
			
			index++;
			//板
			point = new Vector2[6];
			point[0] = new Vector2(69,135);
			point[1] = new Vector2(27,191);
			point[2] = new Vector2(49,275);
			point[3] = new Vector2(195,275);
			point[4] = new Vector2(222,199);
			point[5] = new Vector2(175,135);
			
			// This is the first of item 2's three pieces.
			sceneShapes[numShape] = makePhysicsShape(point,itemScales[index]);
			itemShapeIndexes[index] = numShape++;
			
			//三角
			point = new Vector2[6];
			point[0] = new Vector2(49,275);
			point[1] = new Vector2(10,345);
			point[2] = new Vector2(8,486);
			point[3] = new Vector2(239,485);
			point[4] = new Vector2(231,341);
			point[5] = new Vector2(195,275);
			
			sceneShapes[numShape] = makePhysicsShape(point,itemScales[index]);
			// Not recorded in itemShapeIndexes; AddItemBody finds it as itemShapeIndexes[2]+1.
			numShape++;
			
			//左足
			point = new Vector2[4];
			point[0] = new Vector2(72,5);
			point[1] = new Vector2(69,135);
			point[2] = new Vector2(175,135);
			point[3] = new Vector2(177,9);
			
			sceneShapes[numShape] = makePhysicsShape(point,itemScales[index]);
			// Reached as itemShapeIndexes[2]+2. It must stay right after the previous shape.
			numShape++;
			
			index++;
			
			//本
			point = new Vector2[6];
			point[0] = new Vector2(191,16);
			point[1] = new Vector2(94,89);
			point[2] = new Vector2(195,265);
			point[3] = new Vector2(335,260);
			point[4] = new Vector2(383,51);
			point[5] = new Vector2(261,1);
			
			sceneShapes[numShape] = makePhysicsShape(point,itemScales[index]);
			// This is the first of item 3's three pieces. The two shapes after it are reached as
			// +1 and +2.
			itemShapeIndexes[index] = numShape++;
			
			//本足
			point = new Vector2[6];
			point[0] = new Vector2(33,274);
			point[1] = new Vector2(2,346);
			point[2] = new Vector2(22,487);
			point[3] = new Vector2(336,485);
			point[4] = new Vector2(255,341);
			point[5] = new Vector2(335,262);
			
			sceneShapes[numShape] = makePhysicsShape(point,itemScales[index]);
			numShape++;
			
			//片足
			point = new Vector2[3];
			point[0] = new Vector2(2,205);
			point[1] = new Vector2(33,274);
			point[2] = new Vector2(143,268);
			
			sceneShapes[numShape] = makePhysicsShape(point,itemScales[index]);
			numShape++;
			
			
			
			
			//トリガー用
			index = 0;
			// Trigger shapes are kept apart from collision shapes, one per item. AddBaseBody makes
			// a trigger body for every itemTriggerShapeIndexes entry up to itemNumber, so all four
			// must be filled. Item 1's trigger repeats its collision outline.
			Vector2 p = new Vector2(175, 220);
			sceneShapes[numShape] = new PhysicsShape(p*screenScale*itemScales[0]);
			itemTriggerShapeIndexes[index] = numShape++;
			
			index++;
			
			//本
			point = new Vector2[6];
			point[0] = new Vector2(107,4);
			point[1] = new Vector2(15,275);
			point[2] = new Vector2(15,422);
			point[3] = new Vector2(385,422);
			point[4] = new Vector2(385,281);
			point[5] = new Vector2(294,4);
			
			sceneShapes[numShape] = makePhysicsShape(point,itemScales[index]);
			itemTriggerShapeIndexes[index] = numShape++;
			
			index++;
			
			//板
			point = new Vector2[4];
			point[0] = new Vector2(85,3);
			point[1] = new Vector2(5,482);
			point[2] = new Vector2(236,483);
			point[3] = new Vector2(168,10);
			
			sceneShapes[numShape] = makePhysicsShape(point,itemScales[index]);
			sceneShapes[numShape].hint = 1;
			itemTriggerShapeIndexes[index] = numShape++;
			
			//三角
			index++;
			
			point = new Vector2[6];
			point[0] = new Vector2(185,18);
			point[1] = new Vector2(4,217);
			point[2] = new Vector2(23,488);
			point[3] = new Vector2(332,487);
			point[4] = new Vector2(378,40);
			point[5] = new Vector2(258,1);
			sceneShapes[numShape] = makePhysicsShape(point,itemScales[index]);
			sceneShapes[numShape].hint = 1;
			itemTriggerShapeIndexes[index] = numShape++;
			
			// Bodies can only be made after every shape exists, since AddBaseBody reads shapes 0–6
			// and the trigger indexes. Start parameters come last.
			AddBaseBody();
			
			SetStartParam();
		}
		
		public override void SetStartParam() {
			itemTypeList.Add(0, ItemType.Normal);
			itemTypeList.Add(1, ItemType.Normal);
			
			itemTypeList.Add(2, ItemType.Torrifen);
			itemTypeList.Add(3, ItemType.Torrifen);
			
			// Six queued entries alternate between items 2 and 3. This count is the divisor of
			// torrifenPeriod below.
			itemTorrifenList.Add(2);
			itemTorrifenList.Add(3);
			itemTorrifenList.Add(2);
			itemTorrifenList.Add(3);
			itemTorrifenList.Add(2);
			itemTorrifenList.Add(3);
			
			timeLimit = Util.sec(30);
			// The span between Util.sec(30) and Util.sec(20) is split evenly over the queued
			// entries. Adding or removing entries changes the spacing between appearances.
			torrifenPeriod = (timeLimit - Util.sec(20))/itemTorrifenList.Count;
			isTorrifenAppear = true;
			
			SetNextItem(0);
		}
		
		public override void AddBaseBody(){
			
			//土台想定物
			sceneBodies[numBody] = new PhysicsBody(sceneShapes[0],1e+37f);
			sceneBodies[numBody].position = new Vector2(0, -screenHeight/2)*screenScale;
			sceneBodies[numBody].rotation = 0.0f;
			sceneBodies[numBody].shapeIndex = 0;
			sceneBodies[numBody].groupFilter = 1;
			numBody++;
			
			//奈落
			sceneBodies[numBody] = new PhysicsBody(sceneShapes[1],1f);
			sceneBodies[numBody].position = new Vector2(0, screenHeight)*screenScale;
			sceneBodies[numBody].rotation = 0.0f;
			sceneBodies[numBody].shapeIndex = 1;
			sceneBodies[numBody].groupFilter = 2;
			sceneBodies[numBody].SetBodyTrigger();
			triggerIndex = numBody++;
			
			// Item trigger bodies start at the origin. itemTriggerBodyIndexes maps item number i
			// to its body.
			for(int i=0;i<itemNumber;i++) {
				sceneBodies[numBody] = new PhysicsBody(sceneShapes[itemTriggerShapeIndexes[i]],1f);
				sceneBodies[numBody].position = new Vector2(0, 0);
				sceneBodies[numBody].rotation = 0.0f;
				sceneBodies[numBody].shapeIndex = (uint)itemTriggerShapeIndexes[i];
				sceneBodies[numBody].SetBodyTrigger();
				itemTriggerBodyIndexes[i] = numBody++;
			}
			
			// Eight pieces sit on a 150-unit arc centred at (0,182), each built from shape 6.
			// Their indexes go into inds, which is sized for two extra pieces.
			int pieceNum = 8;
			uint[] inds = new uint[pieceNum+2];
			for(int i=0;i<pieceNum;i++) {
				float mass = 10.0f;
				// Pieces 0 and 1 are the two nearest -π/2, one on each side, and weigh four times
				// as much as the rest.
				if(i==0 || i==1) {
					mass = 40.0f;
				}
				
				//ルーレットの中心座標
				Vector2 pos = new Vector2(0,0);
				//ルーレット角の中心
				double ang0 = -Math.PI/2;
				// Odd i goes to one side of -π/2 and even i to the other, each π/40 +
				// π/10·floor(i/2) away. For i=0 the angle is -π/2+π/40, which gives about (11.8,
				// 32.5). i=1 mirrors it to about (-11.8, 32.5). i=6 and i=7 are the outermost,
				// about ±58.5° from -π/2, at about (±127.9, 103.6).
				if((i+1)%2==0) {
					ang0 -= Math.PI/40 + Math.PI/10*(float)Math.Floor(i/2.0f);
				}else {
					ang0 += Math.PI/40 + Math.PI/10*(float)Math.Floor(i/2.0f);
				}
				//アイテム落下位置
				Vector2 p = new Vector2(150.0f*(float)Math.Cos(ang0),150.0f*(float)Math.Sin(ang0)+182);
				
				sceneBodies[numBody] = new PhysicsBody(sceneShapes[6],mass);
				sceneBodies[numBody].position = p*screenScale;
				sceneBodies[numBody].rotation = 0.0f;
				sceneBodies[numBody].shapeIndex = 6;
				sceneBodies[numBody].groupFilter = 1;
				inds[i] = (uint)numBody++;
			}
			// numBody-2 refers to piece 6 when i=0 and to piece 7 when i=1, the outermost piece on
			// each side. The sign s pushes each extra piece outward. For example, piece 6 at about
			// (127.9, 103.6) gives an extra piece at about (327.9, 163.6) before screen scaling.
			for(int i=0;i<2;i++) {
				sceneBodies[numBody] = new PhysicsBody(sceneShapes[6],10.0f);
				sceneBodies[numBody].position = sceneBodies[numBody-2].position;
				
				float s = (i==0) ? 1 : -1 ;
				
				sceneBodies[numBody].position.X += 200*screenScale * s;
				sceneBodies[numBody].position.Y += 60*screenScale;
				sceneBodies[numBody].rotation = 0.0f;
				sceneBodies[numBody].shapeIndex = 6;
				sceneBodies[numBody].groupFilter = 1;
				inds[pieceNum+i] = (uint)numBody++;
			}
			// The count now covers all ten entries of inds for the merge.
			pieceNum += 2;
			
			//結合用座標
			Vector2 basePiece = sceneBodies[inds[0]].position;
			//ルーレット結合
			Vector2 targetPoint = new Vector2(0, basePiece.Y);
			// After the merge, the code uses inds[0] as the body for the whole arc: it repositions
			// it and joints it below.
			PhysicsBody.MergeBodyWithPos(sceneBodies, inds, (uint)pieceNum, sceneShapes, compoundMap, targetPoint);
			//位置補正
			sceneBodies[inds[0]].position = new Vector2(0, -screenHeight/2+42)*screenScale;
			
			//座標の確定
			Vector2 basePos = new Vector2(sceneBodies[inds[0]].position.X/screenScale,sceneBodies[inds[0]].position.Y/screenScale + 225*standScale);
			
			//頭
			uint standHind = 0;
			// basePos is in unscaled units. It is the arc's new position divided back by
			// screenScale and raised by 225·standScale. With standScale 1, basePos.Y is
			// -screenHeight/2 + 267. Each part's offset from it is multiplied by screenScale
			// again.
			Vector2 p0 = new Vector2(basePos.X-278.5f*standScale,basePos.Y+29*standScale);
			sceneBodies[numBody] = new PhysicsBody(sceneShapes[2],10.0f);
			sceneBodies[numBody].position = p0*screenScale;
			sceneBodies[numBody].rotation = 0.0f;
			sceneBodies[numBody].shapeIndex = 2;
			sceneBodies[numBody].groupFilter = uint.MaxValue;
			// headInd is the first of four bodies created back to back, and standHind counts them.
			uint headInd = (uint)numBody++;
			standHind++;
			
			//胴体
			Vector2 p1 = new Vector2(basePos.X+6*standScale, basePos.Y+80.5f*standScale);
			sceneBodies[numBody] = new PhysicsBody(sceneShapes[3],10.0f);
			sceneBodies[numBody].position = p1*screenScale;
			sceneBodies[numBody].rotation = 0.0f;
			sceneBodies[numBody].shapeIndex = 3;
			sceneBodies[numBody].groupFilter = uint.MaxValue;
			numBody++;
			standHind++;
			
			//足
			Vector2 p2 = new Vector2(basePos.X+179*standScale, basePos.Y+19.5f*standScale);
			sceneBodies[numBody] = new PhysicsBody(sceneShapes[4],10.0f);
			sceneBodies[numBody].position = p2*screenScale;
			sceneBodies[numBody].rotation = 0.0f;
			sceneBodies[numBody].shapeIndex = 4;
			sceneBodies[numBody].groupFilter = uint.MaxValue;
			numBody++;
			standHind++;
			
			//足2
			Vector2 p3 = new Vector2(basePos.X+366*standScale, basePos.Y+50.5f*standScale);
			sceneBodies[numBody] = new PhysicsBody(sceneShapes[5],10.0f);
			sceneBodies[numBody].position = p3*screenScale;
			sceneBodies[numBody].rotation = 0.0f;
			sceneBodies[numBody].shapeIndex = 5;
			sceneBodies[numBody].groupFilter = uint.MaxValue;
			numBody++;
			standHind++;
			
			// temInds assumes the four parts occupy headInd..headInd+3. Creating another body
			// between them would break this.
			uint[] temInds = new uint[standHind];
			for(int i=0;i<standHind;i++) {
				temInds[i] = headInd + (uint)i;
			}
			// From here on, headInd stands for the merged assembly; the joint and the sprite below
			// both refer to it.
			PhysicsBody.MergeBodyWithPos(sceneBodies, temInds, standHind, sceneShapes, compoundMap, new Vector2(basePos.X,basePos.Y)*screenScale);
			
			PhysicsBody parentBody = sceneBodies[headInd];
			PhysicsBody childBody = sceneBodies[inds[0]];
			// The joint links the merged assembly (parent, headInd) to the merged arc (child,
			// inds[0]), anchored at the parent's current position.
			sceneJoints[numJoint] = new PhysicsJoint(parentBody,childBody,parentBody.position,headInd,inds[0]);
			sceneJoints[numJoint].axis1Lim = new Vector2(1,0);
			sceneJoints[numJoint].axis2Lim = new Vector2(0,1);
			sceneJoints[numJoint].angleLim = 1;
			numJoint++;
			
			// This sprite for the assembly uses one frame covering the whole image and is centred
			// on its pivot. Listing headInd in bodyNumbers ties it to the merged body.
			ImageAsset image = imageAssetManager.FindImage("game_stage5_dodai.png");
			PhysicsDropItem basePiece_body = new PhysicsDropItem(standScale,0,0,0,0);
			basePiece_body.Image = image;
			basePiece_body.SetSize(image.Width, image.Height);
			basePiece_body.FrameCount = 1;
			basePiece_body.FrameWidth = image.Width;
			basePiece_body.FrameHeight = image.Height;
            basePiece_body.PivotType = PivotType.MiddleCenter;
			basePiece_body.isFirstCollision = true;
			basePiece_body.bodyNumbers.Add((int)headInd);
			
			AddDropItem(basePiece_body);
		}
		
		/// <summary>
		/// touchUpPoint is in unscaled units; each piece offset is a constant times
		/// itemScales[currentItem], and the result is multiplied by screenScale. Each case
		/// registers its pieces with newFilter and merges them around the touch point. The shared
		/// tail then adds the drop item, adds its score and picks the next item.
		/// </summary>
		public override void AddItemBody(Vector2 touchUpPoint, int time, float scale){
			PhysicsDropItem item;
			switch(currentItem){
			case 0:
			{
				uint[] bodyIndexes_b = new uint[1];
				
				//p
				Vector2 piece_p;
				// With an item scale of 0.5, this piece is placed at touchUpPoint + (1.75, 6.5)
				// before screen scaling.
				piece_p = new Vector2(touchUpPoint.X + 3.5f*itemScales[currentItem],touchUpPoint.Y + 13*itemScales[currentItem]);
				
				sceneBodies[numBody] = new PhysicsBody(sceneShapes[itemShapeIndexes[currentItem]],20);
				sceneBodies[numBody].position = piece_p*screenScale;
				sceneBodies[numBody].rotation = 0.0f;
				sceneBodies[numBody].shapeIndex = (uint)itemShapeIndexes[currentItem];
				sceneBodies[numBody].groupFilter = newFilter;
				sceneBodies[numBody].picking = false;
				bodyIndexes_b[0] = (uint)numBody++;
				
				PhysicsBody.MergeBodyWithPos(sceneBodies,
				                             bodyIndexes_b,
				                             (uint)bodyIndexes_b.Length,
				                             sceneShapes,compoundMap,
				                             touchUpPoint*screenScale);
				item = CreateDropItem(itemImages[currentItem], itemScales[currentItem], itemScores[currentItem],1,0,0,1,time);
				foreach(uint ind in bodyIndexes_b) item.bodyNumbers.Add((int)ind);
				
			}	break;
				
			case 1:
			{
				uint[] bodyIndexes_b = new uint[1];
				
				//電球
				Vector2 piece_1;
				piece_1 = new Vector2(touchUpPoint.X - 0*itemScales[currentItem],touchUpPoint.Y - 9*itemScales[currentItem]);
				
				sceneBodies[numBody] = new PhysicsBody(sceneShapes[itemShapeIndexes[currentItem]],20);
				sceneBodies[numBody].position = piece_1*screenScale;
				sceneBodies[numBody].rotation = 0.0f;
				sceneBodies[numBody].shapeIndex = (uint)itemShapeIndexes[currentItem];
				sceneBodies[numBody].groupFilter = newFilter;
				sceneBodies[numBody].picking = false;
				bodyIndexes_b[0] = (uint)numBody++;
				
				PhysicsBody.MergeBodyWithPos(sceneBodies,
				                             bodyIndexes_b,
				                             (uint)bodyIndexes_b.Length,
				                             sceneShapes,compoundMap,
				                             touchUpPoint*screenScale);
				item = CreateDropItem(itemImages[currentItem], itemScales[currentItem], itemScores[currentItem],1,0,0,1,time);
				foreach(uint ind in bodyIndexes_b) item.bodyNumbers.Add((int)ind);
				
				
				break;
			}
				
			case 2:
			{
				uint[] bodyIndexes_b = new uint[3];
				
				//レゴ(1)
				Vector2 piece_1;
				// Item 2 is built from three pieces of mass 5.3, about 15.9 in total. They use the
				// three consecutive shapes that start at itemShapeIndexes[2].
				piece_1 = new Vector2(touchUpPoint.X - 2.5f*itemScales[currentItem],touchUpPoint.Y + 48.5f*itemScales[currentItem]);
				
				sceneBodies[numBody] = new PhysicsBody(sceneShapes[itemShapeIndexes[currentItem]],5.3f);
				sceneBodies[numBody].position = piece_1*screenScale;
				sceneBodies[numBody].rotation = 0.0f;
				sceneBodies[numBody].shapeIndex = (uint)itemShapeIndexes[currentItem];
				sceneBodies[numBody].groupFilter = newFilter;
				sceneBodies[numBody].picking = false;
				bodyIndexes_b[0] = (uint)numBody++;
				
				//レゴ(2)
				piece_1.X = touchUpPoint.X - 3f*itemScales[currentItem];
				piece_1.Y = touchUpPoint.Y - 117.5f*itemScales[currentItem];
				
				sceneBodies[numBody] = new PhysicsBody(sceneShapes[itemShapeIndexes[currentItem]+1],5.3f);
				sceneBodies[numBody].position = piece_1*screenScale;
				sceneBodies[numBody].rotation = 0.0f;
				sceneBodies[numBody].shapeIndex = (uint)(itemShapeIndexes[currentItem]+1);
				sceneBodies[numBody].groupFilter = newFilter;
				sceneBodies[numBody].picking = false;
				bodyIndexes_b[1] = (uint)numBody++;
				
				//レゴ(3)
				piece_1.X = touchUpPoint.X - 2*itemScales[currentItem];
				piece_1.Y = touchUpPoint.Y + 179*itemScales[currentItem];
				
				sceneBodies[numBody] = new PhysicsBody(sceneShapes[itemShapeIndexes[currentItem]+2],5.3f);
				sceneBodies[numBody].position = piece_1*screenScale;
				sceneBodies[numBody].rotation = 0.0f;
				sceneBodies[numBody].shapeIndex = (uint)(itemShapeIndexes[currentItem]+2);
				sceneBodies[numBody].groupFilter = newFilter;
				sceneBodies[numBody].picking = false;
				bodyIndexes_b[2] = (uint)numBody++;
				
				PhysicsBody.MergeBodyWithPos(sceneBodies,
				                             bodyIndexes_b,
				                             (uint)bodyIndexes_b.Length,
				                             sceneShapes,compoundMap,
				                             touchUpPoint*screenScale);
				item = CreateDropItem(itemImages[currentItem], itemScales[currentItem], itemScores[currentItem],1,0,0,0,time);
				foreach(uint ind in bodyIndexes_b) item.bodyNumbers.Add((int)ind);
				
				break;
			}
				
			case 3:
			{
				uint[] bodyIndexes_b = new uint[3];
				
				//レゴ(1)
				Vector2 piece_1;
				// Item 3 is built the same way from three pieces of mass 6.6 each, about 19.8 in
				// total. Its offsets are large, so the touch point is the merge centre, not the
				// centre of any single piece.
				piece_1 = new Vector2(touchUpPoint.X + 50*itemScales[currentItem],touchUpPoint.Y + 136.5f*itemScales[currentItem]);
				
				sceneBodies[numBody] = new PhysicsBody(sceneShapes[itemShapeIndexes[currentItem]],6.6f);
				sceneBodies[numBody].position = piece_1*screenScale;
				sceneBodies[numBody].rotation = 0.0f;
				sceneBodies[numBody].shapeIndex = (uint)itemShapeIndexes[currentItem];
				sceneBodies[numBody].groupFilter = newFilter; 
				sceneBodies[numBody].picking = false;
				bodyIndexes_b[0] = (uint)numBody++;
				
				//レゴ(2)
				piece_1.X = touchUpPoint.X - 29.5f*itemScales[currentItem];
				piece_1.Y = touchUpPoint.Y - 115.5f*itemScales[currentItem];
				
				sceneBodies[numBody] = new PhysicsBody(sceneShapes[itemShapeIndexes[currentItem]+1],6.6f);
				sceneBodies[numBody].position = piece_1*screenScale;
				sceneBodies[numBody].rotation = 0.0f;
				sceneBodies[numBody].shapeIndex = (uint)(itemShapeIndexes[currentItem]+1);
				sceneBodies[numBody].groupFilter = newFilter;
				sceneBodies[numBody].picking = false;
				bodyIndexes_b[1] = (uint)numBody++;
				
				//レゴ(3)
				piece_1.X = touchUpPoint.X - 134f*itemScales[currentItem];
				piece_1.Y = touchUpPoint.Y + 1*itemScales[currentItem];
				
				sceneBodies[numBody] = new PhysicsBody(sceneShapes[itemShapeIndexes[currentItem]+2],6.6f);
				sceneBodies[numBody].position = piece_1*screenScale;
				sceneBodies[numBody].rotation = 0.0f;
				sceneBodies[numBody].shapeIndex = (uint)(itemShapeIndexes[currentItem]+2);
				sceneBodies[numBody].groupFilter = newFilter;
				sceneBodies[numBody].picking = false;
				bodyIndexes_b[2] = (uint)numBody++;
				
				PhysicsBody.MergeBodyWithPos(sceneBodies,
				                             bodyIndexes_b,
				                             (uint)bodyIndexes_b.Length,
				                             sceneShapes,compoundMap,
				                             touchUpPoint*screenScale);
				item = CreateDropItem(itemImages[currentItem], itemScales[currentItem], itemScores[currentItem],1,0,0,0,time);
				foreach(uint ind in bodyIndexes_b) item.bodyNumbers.Add((int)ind);
				
				break;
			}
				
			// For any other currentItem, the item has no bodies but still goes through the shared
			// tail below, so the sequence keeps advancing.
			default:
				item = new PhysicsDropItem(0.0f,0,0,0,0);
				break;
			}
			
			//落下物の追加
			AddDropItem(item);
			
			// The score is added when the item is dropped, not when it settles. SetNextItem then
			// receives the same time value.
			score += item.ItemScore;
			SetNextItem(time);
		}

	}
}
