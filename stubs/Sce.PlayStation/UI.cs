// Stand-in for the PSM SDK (Sce.PlayStation.HighLevel.UI): scenes, widgets, dialogs, effects.
// Only the members the game calls. Nothing is drawn: UISystem (UISystem.cs) keeps the scene,
// runs its frames and touches, and prints the widgets on `look`.
using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Imaging;

namespace Sce.PlayStation.HighLevel.UI
{
	public enum PivotType
	{
		TopLeft,
		TopCenter,
		MiddleCenter,
		BottomCenter
	}

	public enum Anchors
	{
		None
	}

	public enum LayoutOrientation
	{
		Horizontal,
		Vertical
	}

	public enum ImageScaleType
	{
		AspectInside,
		AspectOutside,
		Center
	}

	public enum ButtonStyle
	{
		Custom
	}

	public enum VerticalAlignment
	{
		Top
	}

	public enum TextTrimming
	{
		None
	}

	public enum ScrollBarVisibility
	{
		ScrollableVisible
	}

	public enum DialogBackgroundStyle
	{
		Custom
	}

	public enum ShaderType
	{
		TextureRgba,
		Texture
	}

	public enum GridListScrollOrientation
	{
		Vertical
	}

	public enum DragDirection
	{
		All
	}

	public enum FadeOutEffectInterpolator
	{
		Linear
	}

	public struct UIColor
	{
		public float R, G, B, A;

		public UIColor (float r, float g, float b, float a)
		{
			R = r;
			G = g;
			B = b;
			A = a;
		}
	}

	public struct NinePatchMargin
	{
		public int Left, Top, Right, Bottom;

		public NinePatchMargin (int left, int top, int right, int bottom)
		{
			Left = left;
			Top = top;
			Right = right;
			Bottom = bottom;
		}
	}

	public class UIFont
	{
		internal int Size;

		public UIFont (FontAlias alias, int size, FontStyle style)
		{
			Size = size;
		}
	}

	public class TouchEventArgs : EventArgs
	{
	}

	public class DialogEventArgs : EventArgs
	{
	}

	public class DragEventArgs : EventArgs
	{
		public Widget Source { get; private set; }
		public Vector2 WorldPosition { get; private set; }

		internal DragEventArgs (Widget source, Vector2 worldPosition)
		{
			Source = source;
			WorldPosition = worldPosition;
		}
	}

	// An image file; its size comes from the PNG header, loading is done at once.
	public class ImageAsset : IDisposable
	{
		internal string Filename;
		int width, height;

		public ImageAsset (string filename) : this (filename, false)
		{
		}

		public ImageAsset (string filename, bool asyncLoad)
		{
			Filename = filename;
			Image.ReadPngSize (filename, out width, out height);
		}

		public ImageAsset (Image image)
		{
			Filename = image.Filename;
			width = image.Width;
			height = image.Height;
		}

		public int Width { get { return width; } }
		public int Height { get { return height; } }
		public bool Ready { get { return true; } }

		public bool UnloadFromCache ()
		{
			return true;
		}

		public static void UnloadFromCache (string filename)
		{
		}

		public void Dispose ()
		{
		}
	}

	public class Widget : IDisposable
	{
		float x, y, width, height;
		internal float scaleX = 1, scaleY = 1;
		Matrix4 transform = Matrix4.Identity;
		internal List<Widget> children = new List<Widget> ();
		internal List<GestureDetector> detectors = new List<GestureDetector> ();
		internal RootUIElement rootUIElement;
		bool disposed;

		public Widget ()
		{
			Visible = true;
			Alpha = 1;
			TouchResponse = true;
		}

		public string Name { get; set; }
		public bool Visible { get; set; }
		public Anchors Anchors { get; set; }
		public PivotType PivotType { get; set; }
		public float Alpha { get; set; }
		public bool TouchResponse { get; set; }
		public Widget Parent { get; private set; }

		public virtual float X { get { return x; } set { x = value; } }
		public virtual float Y { get { return y; } set { y = value; } }
		public virtual float Width { get { return width; } set { width = value; } }
		public virtual float Height { get { return height; } set { height = value; } }

		public void SetPosition (float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public void SetSize (float width, float height)
		{
			this.width = width;
			this.height = height;
		}

		// Translation = X/Y (the pivot point in the parent), scale about the pivot.
		public Matrix4 Transform3D {
			get {
				Matrix4 m = transform;
				m.M14 = x;
				m.M24 = y;
				return m;
			}
			set {
				transform = value;
				x = value.TranslationX;
				y = value.TranslationY;
				scaleX = value.ScaleX;
				scaleY = value.ScaleY;
			}
		}

		protected RootUIElement RootUIElement {
			get {
				if (rootUIElement == null)
					rootUIElement = new RootUIElement ();
				return rootUIElement;
			}
		}

		public void AddChildLast (Widget child)
		{
			Insert (child, children.Count);
		}

		public void RemoveChild (Widget child)
		{
			if (children.Remove (child))
				child.Parent = null;
		}

		internal void Insert (Widget child, int index)
		{
			if (child.Parent != null)
				child.Parent.RemoveChild (child);
			if (index < 0 || index > children.Count)
				index = children.Count;
			children.Insert (index, child);
			child.Parent = this;
		}

		public void AddGestureDetector (GestureDetector detector)
		{
			detectors.Add (detector);
		}

		// Runs DisposeSelf on this widget and its children, and takes it out of its parent.
		public void Dispose ()
		{
			if (Parent != null)
				Parent.RemoveChild (this);
			DisposeTree ();
		}

		void DisposeTree ()
		{
			if (disposed)
				return;
			disposed = true;
			foreach (Widget child in children.ToArray ())
				child.DisposeTree ();
			DisposeSelf ();
		}

		protected virtual void DisposeSelf ()
		{
		}

		protected virtual void OnUpdate (float elapsedTime)
		{
		}

		// OnUpdate on this widget, then on its children (a copy: handlers change the tree).
		internal void UpdateTree (float elapsedTime)
		{
			OnUpdate (elapsedTime);
			foreach (Widget child in children.ToArray ())
				if (child.Parent == this)
					child.UpdateTree (elapsedTime);
		}

		// What `look` prints after the size.
		internal virtual string LookDetail ()
		{
			return "";
		}

		internal static string LookImage (ImageAsset image)
		{
			return image == null ? "" : " image=" + image.Filename;
		}

		internal static string LookText (string text)
		{
			return string.IsNullOrEmpty (text) ? "" : " text=\"" + text.Replace ("\r", "").Replace ("\n", "\\n") + "\"";
		}
	}

	public class ContainerWidget : Widget
	{
	}

	public class RootWidget : ContainerWidget
	{
		internal RootWidget ()
		{
		}

		public void InsertChildBefore (Widget child, Widget next)
		{
			Insert (child, children.IndexOf (next));
		}

		public void InsertChildAfter (Widget child, Widget prev)
		{
			int i = children.IndexOf (prev);
			Insert (child, i < 0 ? -1 : i + 1);
		}
	}

	public class ImageBox : Widget
	{
		public ImageAsset Image { get; set; }
		public ImageScaleType ImageScaleType { get; set; }

		internal override string LookDetail ()
		{
			return LookImage (Image);
		}
	}

	public class AnimationImageBox : Widget
	{
		internal bool playing;

		public ImageAsset Image { get; set; }
		public int FrameCount { get; set; }
		public int FrameWidth { get; set; }
		public int FrameHeight { get; set; }
		public float FrameInterval { get; set; }

		public void Start ()
		{
			playing = true;
		}

		public void Stop ()
		{
			playing = false;
		}

		internal override string LookDetail ()
		{
			return LookImage (Image);
		}
	}

	public class CustomButtonImageSettings
	{
		public ImageAsset BackgroundNormalImage { get; set; }
		public ImageAsset BackgroundPressedImage { get; set; }
	}

	public class Button : Widget
	{
		public string Text { get; set; }
		public ButtonStyle Style { get; set; }
		public CustomButtonImageSettings CustomImage { get; set; }
		public ImageAsset IconImage { get; set; }
		public UIColor TextColor { get; set; }
		public UIFont TextFont { get; set; }

		// Raised on a release inside the button after a press inside it; sender is the button.
		public event EventHandler<TouchEventArgs> ButtonAction;

		internal void RaiseAction ()
		{
			if (ButtonAction != null)
				ButtonAction (this, new TouchEventArgs ());
		}

		internal override string LookDetail ()
		{
			return LookImage (CustomImage == null ? null : CustomImage.BackgroundNormalImage) + LookText (Text);
		}
	}

	public class Label : Widget
	{
		public string Text { get; set; }
		public UIFont Font { get; set; }
		public UIColor TextColor { get; set; }
		public VerticalAlignment VerticalAlignment { get; set; }
		public TextTrimming TextTrimming { get; set; }

		// Lines of text times the font size.
		public float TextHeight {
			get {
				if (string.IsNullOrEmpty (Text) || Font == null)
					return 0;
				return Text.TrimEnd ('\r', '\n').Split ('\n').Length * Font.Size;
			}
		}

		internal override string LookDetail ()
		{
			return LookText (Text);
		}
	}

	public class ScrollPanel : ContainerWidget
	{
		public UIColor PanelColor { get; set; }
		public ScrollBarVisibility ScrollBarVisibility { get; set; }
		public bool HorizontalScroll { get; set; }
		public float PanelWidth { get; set; }
		public float PanelHeight { get; set; }

		public void ScrollTo (float x, float y, bool animate)
		{
		}
	}

	public delegate ListPanelItem ListItemCreator ();

	public delegate void ListItemUpdater (ListPanelItem item);

	public class ListPanelItem : ContainerWidget
	{
		public int Index { get; internal set; }
	}

	public class GridListPanel : ContainerWidget
	{
		ListItemCreator creator;
		ListItemUpdater updater;
		List<ListPanelItem> items = new List<ListPanelItem> ();

		public GridListPanel (GridListScrollOrientation orientation)
		{
		}

		public ScrollBarVisibility ScrollBarVisibility { get; set; }
		public float ItemWidth { get; set; }
		public float ItemHeight { get; set; }
		public float ItemHorizontalGap { get; set; }
		public float ItemVerticalGap { get; set; }
		public bool SnapScroll { get; set; }
		public UIColor BackgroundColor { get; set; }
		public bool EnabledChildrenAnchors { get; set; }
		public int ItemCount { get; set; }

		public void SetListItemCreator (ListItemCreator creator)
		{
			this.creator = creator;
		}

		public void SetListItemUpdater (ListItemUpdater updater)
		{
			this.updater = updater;
		}

		// Makes ItemCount items through the creator, numbers them, updates them, adds them.
		public void StartItemRequest ()
		{
			items.Clear ();
			for (int i = 0; i < ItemCount; i++) {
				ListPanelItem item = creator ();
				item.Index = i;
				if (updater != null)
					updater (item);
				items.Add (item);
				AddChildLast (item);
			}
		}

		public ListPanelItem GetListItem (int index)
		{
			return items [index];
		}
	}

	// Drawn parts of a widget that are not widgets.
	public class UIElement
	{
		public UIElement ()
		{
			Visible = true;
		}

		public bool Visible { get; set; }
	}

	public class RootUIElement
	{
		internal List<UIElement> children = new List<UIElement> ();

		internal RootUIElement ()
		{
		}

		public void AddChildLast (UIElement child)
		{
			children.Add (child);
		}
	}

	public class UISprite : UIElement
	{
		internal UISpriteUnit[] units;

		public UISprite (int unitCount)
		{
			units = new UISpriteUnit[unitCount];
			for (int i = 0; i < unitCount; i++)
				units [i] = new UISpriteUnit ();
		}

		public ImageAsset Image { get; set; }
		public ShaderType ShaderType { get; set; }

		public UISpriteUnit GetUnit (int index)
		{
			return units [index];
		}
	}

	// A rectangle of a sprite in its widget's space, showing part of the image (all by default).
	public class UISpriteUnit
	{
		internal float X, Y, W, H;
		internal bool hasPart;
		internal float partX, partY, partW, partH;

		internal UISpriteUnit ()
		{
		}

		public float Width { get { return W; } }

		public void SetPosition (float x, float y)
		{
			X = x;
			Y = y;
		}

		public void SetSize (float width, float height)
		{
			W = width;
			H = height;
		}

		public void SetSourceRect (float x, float y, float width, float height)
		{
			hasPart = true;
			partX = x;
			partY = y;
			partW = width;
			partH = height;
		}
	}

	public class Dialog : ContainerWidget
	{
		public Dialog () : this (null, null)
		{
		}

		// The size of the screen by default.
		public Dialog (Effect showEffect, Effect hideEffect)
		{
			ShowEffect = showEffect;
			HideEffect = hideEffect;
			SetSize (UISystem.GraphicsContext.Screen.Width, UISystem.GraphicsContext.Screen.Height);
		}

		public DialogBackgroundStyle BackgroundStyle { get; set; }
		public ImageAsset CustomBackgroundImage { get; set; }
		public NinePatchMargin CustomBackgroundNinePatchMargin { get; set; }
		public UIColor CustomBackgroundColor { get; set; }
		public bool HideOnTouchOutside { get; set; }
		public Effect ShowEffect { get; set; }
		public Effect HideEffect { get; set; }

		public event EventHandler<DialogEventArgs> Showing;
		public event EventHandler<DialogEventArgs> Shown;
		public event EventHandler<DialogEventArgs> Hiding;
		public event EventHandler<DialogEventArgs> Hidden;

		public void Show ()
		{
			if (UISystem.dialogs.Contains (this))
				return;
			UISystem.dialogs.Add (this);
			Console.WriteLine ("dialog shown: " + GetType ().Name);
			Raise (Showing);
			Raise (Shown);
		}

		public void Hide ()
		{
			if (!UISystem.dialogs.Remove (this))
				return;
			Console.WriteLine ("dialog hidden: " + GetType ().Name);
			Raise (Hiding);
			Raise (Hidden);
		}

		void Raise (EventHandler<DialogEventArgs> handler)
		{
			if (handler != null)
				handler (this, new DialogEventArgs ());
		}
	}

	public abstract class Transition
	{
	}

	public class CrossFadeTransition : Transition
	{
	}

	public abstract class Effect
	{
		internal float time, elapsed;

		public event EventHandler<EventArgs> EffectStopped;

		public void Start ()
		{
			elapsed = 0;
			if (!UISystem.effects.Contains (this))
				UISystem.effects.Add (this);
		}

		// Once its time has passed, the effect stops and says so once.
		internal void Step (float elapsedTime)
		{
			elapsed += elapsedTime;
			if (elapsed < time)
				return;
			UISystem.effects.Remove (this);
			if (EffectStopped != null)
				EffectStopped (this, EventArgs.Empty);
		}
	}

	public class FadeOutEffect : Effect
	{
		public FadeOutEffect (Widget widget, float time, FadeOutEffectInterpolator interpolator)
		{
			this.time = time;
		}
	}

	public abstract class GestureDetector
	{
	}

	// Press then moves: DragStartDetected at the first move, DragDetected at the next, DragEndDetected on release.
	public class DragGestureDetector : GestureDetector
	{
		public DragDirection Direction { get; set; }

		public event EventHandler<DragEventArgs> DragStartDetected;
		public event EventHandler<DragEventArgs> DragDetected;
		public event EventHandler<DragEventArgs> DragEndDetected;

		internal void Raise (int phase, Widget source, Vector2 point)
		{
			EventHandler<DragEventArgs> handler = phase == 0 ? DragStartDetected : phase == 1 ? DragDetected : DragEndDetected;
			if (handler != null)
				handler (this, new DragEventArgs (source, point));
		}
	}

	public class Scene
	{
		RootWidget rootWidget = new RootWidget ();

		public RootWidget RootWidget { get { return rootWidget; } }
		public int DesignWidth { get; set; }
		public int DesignHeight { get; set; }
		public string Title { get; set; }

		protected virtual void OnUpdate (float elapsedTime)
		{
		}

		protected virtual void OnShowing ()
		{
		}

		protected virtual void OnShown ()
		{
		}

		protected virtual void OnHiding ()
		{
		}

		protected virtual void OnHidden ()
		{
		}

		internal void Update (float elapsedTime)
		{
			OnUpdate (elapsedTime);
			rootWidget.UpdateTree (elapsedTime);
		}

		internal void Show ()
		{
			OnShowing ();
			OnShown ();
		}

		internal void Hide ()
		{
			OnHiding ();
			OnHidden ();
		}
	}
}
