/*
 * The OK button hides the dialog. The Hidden event then runs the caller's onClose first, because
 * it was added first, and after it the handler that disposes the dialog; so onClose still sees the
 * dialog undisposed.
 */
using System;
using Sce.PlayStation.HighLevel.UI;

namespace Torrifen
{
	// A message of the store with an OK button; shows itself when created
	public class StoreMessage : Dialog
	{
		private Label messageLabel;
		private Button okButton;

		public StoreMessage (string message, EventHandler<DialogEventArgs> onClose = null)
		{
			BackgroundStyle = DialogBackgroundStyle.Custom;
			CustomBackgroundColor = Util.color (32, 32, 32, 128);
			HideOnTouchOutside = false;

			messageLabel = new Label ();
			messageLabel.Text = message;
			// The label's centre sits 60 design units above the dialog's middle, and the button's
			// centre 60 below it.
			messageLabel.SetPosition (Width / 2.0f - 400.0f * Util.renderScale, Height / 2.0f - 100.0f * Util.renderScale);
			messageLabel.SetSize (800.0f * Util.renderScale, 80.0f * Util.renderScale);
			this.AddChildLast (messageLabel);

			okButton = new Button ();
			okButton.Text = "OK";
			okButton.SetPosition (Width / 2.0f - 100.0f * Util.renderScale, Height / 2.0f + 20.0f * Util.renderScale);
			okButton.SetSize (200.0f * Util.renderScale, 80.0f * Util.renderScale);
			okButton.ButtonAction += (sender, e) => {
				this.Hide ();
			};
			this.AddChildLast (okButton);

			// A null onClose adds nothing.
			Hidden += onClose;
			Hidden += (sender, e) => {
				this.Dispose ();
			};
			this.Show ();
		}

		/// <summary>
		/// Shows the exception's Message, with no onClose.
		/// </summary>
		public StoreMessage (Exception ex) : this(ex.Message)
		{
		}
	}
}
