/*
 * A store list cell of 231x150 design units times Util.renderScale. It is layered as the image,
 * the name and price labels, a hidden purchased label, and a transparent button on top. The
 * onClick handler passed to the constructor receives every tap. The item properties read and write
 * the child widgets directly, so the cell keeps no copy apart from the purchase flag.
 */
using System;
using Sce.PlayStation.HighLevel.UI;

namespace Torrifen
{
	// One cell of the store list: the stage image with its name and price
	public class StoreItem : ListPanelItem
	{
		private ImageBox itemImage;
		private Label nameLabel;
		private Label priceLabel;
		private Label purchaseLabel;
		private Button itemButton;
		private bool itemPurchase;

		// StoreScene replaces this creator before any item is made
		public static ListPanelItem Creator ()
		{
			return new StoreItem (null);
		}

		public StoreItem (EventHandler onClick)
		{
			// A renderScale of 0.75 gives a 173.25 x 112.5 cell.
			float w = 231.0f * Util.renderScale;
			float h = 150.0f * Util.renderScale;
			SetSize (w, h);

			itemImage = new ImageBox ();
			itemImage.ImageScaleType = ImageScaleType.AspectInside;
			itemImage.SetPosition (0.0f, 0.0f);
			itemImage.SetSize (w, h);
			this.AddChildLast (itemImage);

			nameLabel = new Label ();
			nameLabel.SetPosition (10.0f * Util.renderScale, 100.0f * Util.renderScale);
			nameLabel.SetSize (130.0f * Util.renderScale, 40.0f * Util.renderScale);
			this.AddChildLast (nameLabel);

			priceLabel = new Label ();
			priceLabel.SetPosition (140.0f * Util.renderScale, 100.0f * Util.renderScale);
			priceLabel.SetSize (81.0f * Util.renderScale, 40.0f * Util.renderScale);
			this.AddChildLast (priceLabel);

			purchaseLabel = new Label ();
			// Any language other than exactly "ja-JP" gets the English text.
			purchaseLabel.Text = (Sce.PlayStation.Core.Environment.SystemParameters.Language != "ja-JP") ? "Purchased" : "購入済み";
			purchaseLabel.SetPosition (10.0f * Util.renderScale, 10.0f * Util.renderScale);
			purchaseLabel.SetSize (211.0f * Util.renderScale, 40.0f * Util.renderScale);
			purchaseLabel.Visible = false;
			this.AddChildLast (purchaseLabel);

			// invisible button over the image: StoreScene reads the image as sender
			itemButton = new Button ();
			itemButton.Text = "";
			itemButton.Style = ButtonStyle.Custom;
			itemButton.CustomImage = new CustomButtonImageSettings ();
			itemButton.SetPosition (0.0f, 0.0f);
			itemButton.SetSize (w, h);
			itemButton.ButtonAction += (sender, e) => {
				onClick (itemImage, e);
			};
			// Added last, so it is drawn above the image and every label.
			this.AddChildLast (itemButton);
		}

		/// <summary>
		/// Only stored; nothing in this class reads it.
		/// </summary>
		public int ItemNum { get; set; }

		public string ItemName {
			get {
				return nameLabel.Text;
			}set {
				nameLabel.Text = value;
			}
		}

		public string ItemPrice {
			get {
				return priceLabel.Text;
			}set {
				priceLabel.Text = value;
			}
		}

		public bool ItemPurchase {
			get {
				return itemPurchase;
			}set {
				// Sets the flag and the label's visibility together, so the two always match.
				itemPurchase = value;
				purchaseLabel.Visible = value;
			}
		}

		public ImageAsset ItemImage {
			get {
				return itemImage.Image;
			}set {
				itemImage.Image = value;
			}
		}
	}
}
