// Stand-in for Mono.Android and the Android support library: only the members that
// GalviZa.Droid calls. Views and drawables keep what is set on them; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;

namespace Java.Lang
{
    public class Object
    {
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public class GeneratedEnumAttribute : Attribute
    {
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }
}

namespace Android.OS
{
    public class Bundle
    {
    }

    /// <summary>
    /// The app's main thread: runs posted work in order and is the SynchronizationContext of its
    /// code, so awaits come back to it as they do on the phone.
    /// </summary>
    public sealed class Looper
    {
        static readonly Lazy<Looper> main = new Lazy<Looper>(() => new Looper());
        readonly System.Collections.Concurrent.BlockingCollection<Action> queue = new System.Collections.Concurrent.BlockingCollection<Action>();
        readonly Thread thread;
        int busy;

        public static Looper MainLooper { get { return main.Value; } }

        /// <summary>
        /// Raised on the main thread with an exception that nothing caught; the app has crashed.
        /// </summary>
        public static event Action<Exception> UncaughtException;

        Looper()
        {
            thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        public Thread Thread { get { return thread; } }

        /// <summary>
        /// True while no posted work is waiting or running.
        /// </summary>
        public bool IsIdle { get { return queue.Count == 0 && Volatile.Read(ref busy) == 0; } }

        public void Post(Action action)
        {
            queue.Add(action);
        }

        void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext(this));
            foreach (var action in queue.GetConsumingEnumerable())
            {
                Interlocked.Exchange(ref busy, 1);
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    // On Android an uncaught exception on the main thread ends the process; this
                    // loop reports it and keeps taking posted work.
                    if (UncaughtException == null)
                        Console.Error.WriteLine("Uncaught exception on the main thread: " + ex);
                    else
                        UncaughtException(ex);
                }
                Interlocked.Exchange(ref busy, 0);
            }
        }

        class LooperSynchronizationContext : SynchronizationContext
        {
            readonly Looper looper;

            public LooperSynchronizationContext(Looper looper)
            {
                this.looper = looper;
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                looper.Post(() => d(state));
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                if (Thread.CurrentThread == looper.thread)
                {
                    d(state);
                    return;
                }
                using (var done = new ManualResetEventSlim())
                {
                    looper.Post(() => { try { d(state); } finally { done.Set(); } });
                    done.Wait();
                }
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }
        }
    }
}

namespace Android.Content
{
    public class Context
    {
        /// <summary>
        /// This stub returns a fixed value; on Android it is the package name of the running app.
        /// </summary>
        public string PackageName { get { return "com.taragroup.galviza"; } }

        public virtual Android.Content.Res.Resources Resources { get; internal set; } = new Android.Content.Res.Resources(Assembly.GetEntryAssembly());
    }
}

namespace Android.Content.Res
{
    /// <summary>
    /// The app's resources, found by name in the generated Resource class of the app's assembly.
    /// </summary>
    public class Resources
    {
        readonly Assembly assembly;

        public Resources(Assembly assembly)
        {
            this.assembly = assembly;
        }

        Type Kind(string defType)
        {
            if (assembly == null)
                return null;
            foreach (var type in assembly.GetTypes())
            {
                if (type.Name == "Resource" && type.GetNestedType(defType, BindingFlags.Public | BindingFlags.IgnoreCase) is Type kind)
                    return kind;
            }
            return null;
        }

        /// <summary>
        /// This stub ignores defPackage and looks only in the Resource class of its assembly, while
        /// Android looks names up in the given package. Both give 0 for a name that is not found.
        /// </summary>
        public int GetIdentifier(string name, string defType, string defPackage)
        {
            FieldInfo field = Kind(defType)?.GetField(name);
            return field == null ? 0 : (int)field.GetValue(null);
        }

        public string GetResourceEntryName(int resid)
        {
            // Only drawable ids are searched here, so an id of any other kind throws
            // NotFoundException; Android names resources of every type.
            foreach (var field in Kind("drawable")?.GetFields() ?? new FieldInfo[0])
            {
                if ((int)field.GetValue(null) == resid)
                    return field.Name;
            }
            throw new NotFoundException("Resource ID #0x" + resid.ToString("x"));
        }

        public class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message)
            {
            }
        }
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    public class Activity : Android.Content.Context
    {
        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnResume()
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }

        /// <summary>
        /// Starts the assembly's launcher activity (MainLauncher = true) on the main thread, as the
        /// phone does when its icon is tapped, and returns it once OnCreate has run.
        /// </summary>
        public static Activity Launch(Assembly assembly)
        {
            foreach (var type in assembly.GetTypes())
            {
                var attribute = type.GetCustomAttribute<ActivityAttribute>();
                if (attribute != null && attribute.MainLauncher)
                {
                    Activity activity = null;
                    RunOnMainThread(() =>
                    {
                        activity = (Activity)System.Activator.CreateInstance(type);
                        activity.Resources = new Android.Content.Res.Resources(assembly);
                        activity.OnCreate(null);
                    });
                    return activity;
                }
            }
            throw new InvalidOperationException("No activity has MainLauncher = true.");
        }

        /// <summary>
        /// Home pressed: the activity pauses.
        /// </summary>
        public void Pause()
        {
            RunOnMainThread(OnPause);
        }

        /// <summary>
        /// Back to the app: the activity resumes.
        /// </summary>
        public void Resume()
        {
            RunOnMainThread(OnResume);
        }

        /// <summary>
        /// Runs the action on the main thread and waits for it.
        /// </summary>
        public static void RunOnMainThread(Action action)
        {
            if (Thread.CurrentThread == Looper.MainLooper.Thread)
            {
                action();
                return;
            }
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Looper.MainLooper.Post(() =>
                {
                    try { action(); }
                    catch (Exception ex) { error = ex; }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            if (error != null)
                throw new AggregateException(error);
        }
    }
}

namespace Android.Support.V4.App
{
    public static class ActivityCompat
    {
    }
}

namespace Android.Support.V4.Content
{
    public static class ContextCompat
    {
        public static Drawable GetDrawable(Android.Content.Context context, int id)
        {
            // Every id gives a 48 by 48 BitmapDrawable here, whatever the resource is. Android
            // loads the resource as its own drawable type at a size that depends on screen
            // density.
            return new BitmapDrawable(context.Resources, new Bitmap(context.Resources.GetResourceEntryName(id), Bitmap.IntrinsicSize, Bitmap.IntrinsicSize));
        }
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int r, int g, int b, int a = 255)
        {
            R = (byte)r;
            G = (byte)g;
            B = (byte)b;
            A = (byte)a;
        }

        public byte R { get; }
        public byte G { get; }
        public byte B { get; }
        public byte A { get; }

        public static Color Black { get { return new Color(0, 0, 0); } }

        public static Color Rgb(int red, int green, int blue)
        {
            return new Color(red, green, blue);
        }
    }

    public class Paint
    {
        public Color Color { get; set; }

        public Style CurrentStyle { get; private set; } = Style.Fill;

        public void SetStyle(Style style)
        {
            CurrentStyle = style;
        }

        public enum Style
        {
            Fill,
            Stroke
        }
    }

    public class PorterDuff
    {
        public enum Mode
        {
            Screen
        }
    }

    public class Rect
    {
        public Rect(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public int Left { get; }
        public int Top { get; }
        public int Right { get; }
        public int Bottom { get; }

        public int Width()
        {
            return Right - Left;
        }
    }

    /// <summary>
    /// A picture by name and size; drawable resources load at a fixed intrinsic size.
    /// </summary>
    public class Bitmap
    {
        public const int IntrinsicSize = 48;

        public Bitmap(string name, int width, int height)
        {
            Name = name;
            Width = width;
            Height = height;
        }

        public string Name { get; }
        public int Width { get; }
        public int Height { get; }

        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
        {
            return new Bitmap(src.Name, dstWidth, dstHeight);
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable
    {
        public Rect Bounds { get; set; } = new Rect(0, 0, 0, 0);

        public Color? ColorFilter { get; private set; }

        public PorterDuff.Mode? ColorFilterMode { get; private set; }

        public void SetColorFilter(Color color, PorterDuff.Mode mode)
        {
            ColorFilter = color;
            ColorFilterMode = mode;
        }
    }

    public class ShapeDrawable : Drawable
    {
        public Paint Paint { get; } = new Paint();

        public Rect Padding { get; private set; } = new Rect(0, 0, 0, 0);

        public void SetPadding(int left, int top, int right, int bottom)
        {
            Padding = new Rect(left, top, right, bottom);
        }
    }

    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Android.Content.Res.Resources res, Bitmap bitmap)
        {
            Bitmap = bitmap;
            Bounds = new Rect(0, 0, bitmap.Width, bitmap.Height);
        }

        public Bitmap Bitmap { get; }

        public Android.Views.GravityFlags Gravity { get; set; }
    }

    public class LayerDrawable : Drawable
    {
        readonly Drawable[] layers;
        readonly Dictionary<int, Rect> insets = new Dictionary<int, Rect>();

        public LayerDrawable(Drawable[] layers)
        {
            this.layers = layers;
        }

        public int NumberOfLayers { get { return layers.Length; } }

        public Drawable GetDrawable(int index)
        {
            return layers[index];
        }

        public void SetLayerInset(int index, int l, int t, int r, int b)
        {
            insets[index] = new Rect(l, t, r, b);
        }
    }
}

namespace Android.Views
{
    [Flags]
    public enum GravityFlags
    {
        Right = 5
    }

    public enum MotionEventActions
    {
        Up = 1
    }

    public class MotionEvent
    {
        public MotionEventActions Action { get; private set; }
        public float RawX { get; private set; }
        public float RawY { get; private set; }

        /// <summary>
        /// X from the left edge of the view that gets the event; RawX stays on the screen.
        /// </summary>
        internal float X { get; set; }

        public float GetX()
        {
            return X;
        }

        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState)
        {
            // downTime, eventTime and metaState are dropped here; Android keeps them on the event.
            return new MotionEvent { Action = action, RawX = x, RawY = y, X = x };
        }
    }

    public class View : Java.Lang.Object
    {
        IOnTouchListener touchListener;

        public View(Android.Content.Context context)
        {
            Context = context;
        }

        public Android.Content.Context Context { get; }

        public Drawable Background { get; set; }

        /// <summary>
        /// Left and right edges in the parent, in pixels; views fill the width of the phone's screen.
        /// </summary>
        public int Left { get; set; }
        /// <summary>
        /// This stub starts every view at a fixed 1080; on Android the edges come from layout.
        /// </summary>
        public int Right { get; set; } = 1080;

        public int Width
        {
            get { return Right - Left; }
        }

        /// <summary>
        /// Where the parent's left edge lies on the screen: 0 unless a test sets the parent off it.
        /// </summary>
        public int ParentLeftOnScreen { get; set; }

        public void SetOnTouchListener(IOnTouchListener listener)
        {
            touchListener = listener;
        }

        /// <summary>
        /// Takes a touch in screen coordinates and hands it on from the view's own left edge.
        /// </summary>
        public bool DispatchTouchEvent(MotionEvent e)
        {
            e.X = e.RawX - ParentLeftOnScreen - Left;
            return touchListener != null && touchListener.OnTouch(this, e);
        }

        public interface IOnTouchListener
        {
            bool OnTouch(View v, MotionEvent e);
        }
    }
}

namespace Android.Text.Method
{
    public interface ITransformationMethod
    {
    }

    public class PasswordTransformationMethod : ITransformationMethod
    {
        public static PasswordTransformationMethod Instance { get; } = new PasswordTransformationMethod();
    }
}

namespace Android.Widget
{
    public class TextView : Android.Views.View
    {
        readonly Drawable[] compoundDrawables = new Drawable[4];

        public TextView(Android.Content.Context context) : base(context)
        {
        }

        public string Text { get; set; } = "";

        public Android.Text.Method.ITransformationMethod TransformationMethod { get; set; }

        public int Length()
        {
            return Text.Length;
        }

        public Drawable[] GetCompoundDrawables()
        {
            return (Drawable[])compoundDrawables.Clone();
        }

        public void SetCompoundDrawablesRelativeWithIntrinsicBounds(int start, int top, int end, int bottom)
        {
            int[] ids = { start, top, end, bottom };
            for (int i = 0; i < 4; i++)
                compoundDrawables[i] = ids[i] == 0 ? null : Android.Support.V4.Content.ContextCompat.GetDrawable(Context, ids[i]);
        }
    }

    public class EditText : TextView
    {
        public EditText(Android.Content.Context context) : base(context)
        {
        }

        public int SelectionStart { get; private set; }

        /// <summary>
        /// This stub accepts any index; Android throws IndexOutOfBoundsException for an index
        /// outside the text.
        /// </summary>
        public void SetSelection(int index)
        {
            SelectionStart = index;
        }
    }

    public class ProgressBar : Android.Views.View
    {
        public ProgressBar(Android.Content.Context context) : base(context)
        {
        }

        public int Progress { get; set; }
    }
}
