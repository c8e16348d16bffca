/*
 * Shows a non-negative whole number with one UISprite of ten units, each cut from a strip image
 * that holds ten equal digit cells. Setting Number, Scale or ImageAlignment redraws every unit
 * through UpdateSprite, while PositionX and PositionY only move the widget itself.
 */
using Sce.PlayStation.Core.Imaging;
using Sce.PlayStation.HighLevel.UI;

namespace Torrifen
{
	// 数字の画像(0〜9の横並び)で数値を表示する
	public class DrawNumber : Widget
	{
		private const int digitMax = 10;		// 表示できる桁数
		private const int cellNumber = 10;		// 画像の数字の数

		private ImageAsset numberImage;
		private UISprite numberSprite;
		private long number = 0;
		private float scale = 1.0f;
		private ImageAlignment imageAlignment = ImageAlignment.Left;

		public DrawNumber(Image image)
		{
			numberImage = new ImageAsset(image);
			numberSprite = new UISprite(digitMax);
			numberSprite.Image = numberImage;
			numberSprite.ShaderType = ShaderType.Texture;
			RootUIElement.AddChildLast(numberSprite);
			UpdateSprite();
		}

		protected override void DisposeSelf()
		{
			base.DisposeSelf();
			numberImage.Dispose();
		}

		public long Number
		{
			get { return number; }
			// Negatives become 0, so digits never holds a minus sign, which has no cell in the
			// strip.
			set { number = (value < 0) ? 0 : value; UpdateSprite(); }
		}

		public float Scale
		{
			get { return scale; }
			set { scale = value; UpdateSprite(); }
		}

		public float PositionX
		{
			get { return X; }
			set { X = value; }
		}

		public float PositionY
		{
			get { return Y; }
			set { Y = value; }
		}

		public ImageAlignment ImageAlignment
		{
			get { return imageAlignment; }
			set { imageAlignment = value; UpdateSprite(); }
		}

		// 桁ごとに数字の部分を切り出して並べる(X,Yを基準に、縦は中央揃え)
		private void UpdateSprite()
		{
			string digits = number.ToString();
			// A 400x48 strip gives 40x48 cells; at scale 0.5 each digit is drawn 20x24, centred on
			// Y.
			float cellWidth = numberImage.Width / (float)cellNumber;
			float cellHeight = numberImage.Height;
			float width = cellWidth * scale;
			float height = cellHeight * scale;

			float left = 0;
			// Three digits 20 wide start at -30 for Center and -60 for Right, so the number ends
			// at X.
			if (imageAlignment == ImageAlignment.Center)
				left = -width * digits.Length / 2f;
			else if (imageAlignment == ImageAlignment.Right)
				left = -width * digits.Length;

			for (int i = 0; i < digitMax; i++)
			{
				UISpriteUnit unit = numberSprite.GetUnit(i);
				if (i < digits.Length)
				{
					int digit = digits[i] - '0';
					unit.SetSourceRect(digit * cellWidth, 0, cellWidth, cellHeight);
					unit.SetPosition(left + i * width, -height / 2f);
					unit.SetSize(width, height);
				}
				else
				{
					// Unused units get zero size, so a shorter number leaves no old digits on
					// screen.
					unit.SetPosition(0, 0);
					unit.SetSize(0, 0);
				}
			}
		}
	}
}
