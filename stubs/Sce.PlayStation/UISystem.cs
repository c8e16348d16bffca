// Stand-in for the PSM SDK (Sce.PlayStation.HighLevel.UI): the UI system. It keeps the scene
// and the shown dialogs, runs a frame on Update (touches, OnUpdate, effects), draws nothing,
// and prints the visible widgets on Look.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;

namespace Sce.PlayStation.HighLevel.UI
{
	public static class UISystem
	{
		static Scene scene;
		internal static List<Dialog> dialogs = new List<Dialog> ();	// shown, the last on top
		internal static List<Effect> effects = new List<Effect> ();	// running
		static Stopwatch clock = new Stopwatch ();
		static double lastTime;
		static Widget pressed;		// the widget the touch went down on
		static bool dragging;

		public static GraphicsContext GraphicsContext { get; private set; }
		public static Scene CurrentScene { get { return scene; } }

		public static void Initialize (GraphicsContext graphics)
		{
			GraphicsContext = graphics;
			scene = null;
			dialogs.Clear ();
			effects.Clear ();
			pressed = null;
			clock.Restart ();
			lastTime = 0;
		}

		public static void SetScene (Scene newScene)
		{
			SetScene (newScene, null);
		}

		// Transitions complete at once.
		public static void SetScene (Scene newScene, Transition transition)
		{
			Console.WriteLine ("scene: " + newScene.GetType ().Name);
			Scene old = scene;
			if (old != null)
				old.Hide ();
			scene = newScene;
			pressed = null;
			newScene.Show ();
		}

		// One frame: the touches, then OnUpdate (ms since the last Update) on the scene and
		// the shown dialogs, then the running effects.
		public static void Update (List<TouchData> touches)
		{
			foreach (TouchData touch in touches)
				Dispatch (touch);
			double now = clock.Elapsed.TotalMilliseconds;
			float elapsed = (float)(now - lastTime);
			lastTime = now;
			if (scene != null)
				scene.Update (elapsed);
			foreach (Dialog dialog in dialogs.ToArray ())
				if (dialogs.Contains (dialog))
					dialog.UpdateTree (elapsed);
			foreach (Effect effect in effects.ToArray ())
				effect.Step (elapsed);
		}

		public static void Render ()
		{
		}

		// A touch goes to the topmost touchable widget under it: a Button, or a widget
		// with a gesture detector. A shown dialog takes all touches, the last one first.
		static void Dispatch (TouchData touch)
		{
			Vector2 point = new Vector2 (touch.X, touch.Y);
			if (touch.Status == TouchStatus.Down) {
				pressed = Target (touch.X, touch.Y);
				dragging = false;
				return;
			}
			Widget widget = pressed;
			if (widget == null)
				return;
			DragGestureDetector drag = null;
			foreach (GestureDetector detector in widget.detectors)
				if (drag == null)
					drag = detector as DragGestureDetector;
			if (touch.Status == TouchStatus.Move) {
				if (drag != null)
					drag.Raise (dragging ? 1 : 0, widget, point);
				dragging = true;
			} else if (touch.Status == TouchStatus.Up) {
				pressed = null;
				if (drag != null && dragging)
					drag.Raise (2, widget, point);
				Button button = widget as Button;
				if (button != null && PlaceOf (button).Contains (button, touch.X, touch.Y))
					button.RaiseAction ();
			}
		}

		static Widget Target (float x, float y)
		{
			if (dialogs.Count > 0) {
				Dialog dialog = dialogs [dialogs.Count - 1];
				return Hit (dialog, Place.Screen.Of (dialog), x, y);
			}
			if (scene == null)
				return null;
			return Hit (scene.RootWidget, Place.Screen.Of (scene.RootWidget), x, y);
		}

		static Widget Hit (Widget widget, Place place, float x, float y)
		{
			if (!widget.Visible || !widget.TouchResponse)
				return null;
			for (int i = widget.children.Count - 1; i >= 0; i--) {
				Widget child = widget.children [i];
				Widget hit = Hit (child, place.Of (child), x, y);
				if (hit != null)
					return hit;
			}
			if ((widget is Button || widget.detectors.Count > 0) && place.Contains (widget, x, y))
				return widget;
			return null;
		}

		static Place PlaceOf (Widget widget)
		{
			return widget.Parent == null ? Place.Screen.Of (widget) : PlaceOf (widget.Parent).Of (widget);
		}

		// Prints the scene's visible widgets, depth-first, then each shown dialog's.
		public static void Look ()
		{
			Console.WriteLine ("look: " + (scene == null ? "-" : scene.GetType ().Name));
			if (scene != null)
				foreach (Widget child in scene.RootWidget.children)
					LookAt (child, Place.Screen.Of (scene.RootWidget), 0);
			foreach (Dialog dialog in dialogs) {
				Console.WriteLine ("dialog " + dialog.GetType ().Name);
				foreach (Widget child in dialog.children)
					LookAt (child, Place.Screen.Of (dialog), 1);
			}
		}

		static void LookAt (Widget widget, Place parent, int depth)
		{
			if (!widget.Visible)
				return;
			Place p = parent.Of (widget);
			string indent = new string (' ', 2 * depth);
			string name = string.IsNullOrEmpty (widget.Name) ? "-" : widget.Name;
			Console.WriteLine (indent + widget.GetType ().Name + " name=" + name + Box (p.X, p.Y, p.SX * widget.Width, p.SY * widget.Height) + widget.LookDetail ());
			if (widget.rootUIElement != null)
				foreach (UIElement element in widget.rootUIElement.children) {
					UISprite sprite = element as UISprite;
					if (sprite == null || !sprite.Visible)
						continue;
					Console.WriteLine (indent + "  UISprite name=-" + Box (p.X, p.Y, p.SX * widget.Width, p.SY * widget.Height) + Widget.LookImage (sprite.Image));
					foreach (UISpriteUnit unit in sprite.units) {
						if (unit.W == 0 || unit.H == 0)
							continue;
						string part = "";
						if (unit.hasPart)
							part = " part=" + N (unit.partX) + "," + N (unit.partY) + "," + N (unit.partW) + "," + N (unit.partH);
						else if (sprite.Image != null)
							part = " part=0,0," + sprite.Image.Width + "," + sprite.Image.Height;
						Console.WriteLine (indent + "    UISpriteUnit name=-" + Box (p.X + p.SX * unit.X, p.Y + p.SY * unit.Y, p.SX * unit.W, p.SY * unit.H) + part);
					}
				}
			foreach (Widget child in widget.children)
				LookAt (child, p, depth + 1);
		}

		static string Box (float x, float y, float width, float height)
		{
			return " x=" + N (x) + " y=" + N (y) + " w=" + N (width) + " h=" + N (height);
		}

		static string N (float value)
		{
			double v = Math.Round (value, 2);
			if (v == 0)
				v = 0;
			return v.ToString ("0.##", CultureInfo.InvariantCulture);
		}

		// Where a widget's own (0,0) lands on the screen, and its scale there. Composed
		// forward from the screen down the parent chain, so a scale of 0 is fine.
		struct Place
		{
			public float X, Y, SX, SY;

			public static Place Screen { get { return new Place { SX = 1, SY = 1 }; } }

			// The place of a child: its X/Y put its pivot point in this place's space,
			// and its scale applies about that pivot.
			public Place Of (Widget child)
			{
				float px = 0, py = 0;
				switch (child.PivotType) {
				case PivotType.TopCenter:
					px = child.Width / 2;
					break;
				case PivotType.MiddleCenter:
					px = child.Width / 2;
					py = child.Height / 2;
					break;
				case PivotType.BottomCenter:
					px = child.Width / 2;
					py = child.Height;
					break;
				}
				return new Place {
					X = X + SX * (child.X - child.scaleX * px),
					Y = Y + SY * (child.Y - child.scaleY * py),
					SX = SX * child.scaleX,
					SY = SY * child.scaleY
				};
			}

			public bool Contains (Widget widget, float x, float y)
			{
				float x2 = X + SX * widget.Width, y2 = Y + SY * widget.Height;
				return x >= Math.Min (X, x2) && x <= Math.Max (X, x2) && y >= Math.Min (Y, y2) && y <= Math.Max (Y, y2);
			}
		}
	}
}
