/*
 * Custom MvvmCross target bindings that turn view-model values into view backgrounds. Each binding
 * casts its target to a View or TextView, checks the type of the incoming value, and then builds a
 * drawable or sets a color. Workflow color strings become rounded, outlined shapes. Resource ids
 * become backgrounds that may be animated. Booleans choose a selected or plain button look, or a
 * dimming overlay. Grid and style values go through StyleHelper. Errors are logged through
 * MvxTrace; some bindings rethrow them and others swallow them.
 */
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Support.V4.View;
using Android.Util;
using Android.Views;
using Android.Widget;
using ModernHttpClient;
using ElbeRix.Coding.Core;
using ElbeRix.Flow.Client.Android.Views.Helpers;
using ElbeRix.Flow.Client.MvvmCross;
using System;
using Cirrious.CrossCore.Platform;
using Cirrious.MvvmCross.Binding.Bindings;
using Cirrious.MvvmCross.Binding.Bindings.Target;
using Cirrious.MvvmCross.Binding.Droid.Target;
using ElbeRix.Flow.Engine.Runtime.UI.Grid;

namespace ElbeRix.Flow.Client.Android.Helpers
{
    /// <summary>
    /// Turns a color string into a rounded, outlined background shape; a null or empty string
    /// leaves the current background unchanged.
    /// </summary>
    public class WorkflowColorBinding : MvxAndroidTargetBinding
    {
        public WorkflowColorBinding(object target) : base(target)
        {
        }

        /// <summary>
        /// Routes SetValue directly to SetValueImpl with the stored target.
        /// </summary>
        public override void SetValue(object value) => SetValueImpl(this.Target, value);

        public override Type TargetType => typeof(ShapeDrawable);

        protected override void SetValueImpl(object target, object value)
        {
            try
            {
                View view = target as View;
                if (view == null)
                    return;

                // A value that is not a string becomes null here and is treated the same as an
                // empty one.
                string color = value as string;

                if(!string.IsNullOrEmpty(color))
                {
                    // The sizes depend on screen density: a 3dp corner and a 1dp stroke, converted
                    // to pixels for this view.
                    int radius = ViewEx.DpToPx(view, 3);
                    int outerWidth = ViewEx.DpToPx(view, 1);

                    // ParseColor accepts forms such as #RRGGBB or #AARRGGBB (for example #3498DB)
                    // and throws on anything else; the catch below logs that error.
                    Color solidColor = Color.ParseColor(color);
                    // The outline color is derived from the fill color through AddOverlay with 0.2
                    // and gray, so it follows whatever fill is bound.
                    Color strokeColor = ColorExtensions.AddOverlay(solidColor, 0.2f, Color.Gray);
                    GradientDrawable shape = new GradientDrawable();
                    shape.SetColor(solidColor);
                    shape.SetStroke(outerWidth, strokeColor);
                    shape.SetCornerRadius(radius);
                    view.Background = shape;
                }
            }
            catch(Exception ex)
            {
                MvxTrace.Error(ex.Message);
            }
        }
    }

    /// <summary>
    /// Sets a view's background from a drawable resource id, stopping any running animation first
    /// and starting a new one when needed.
    /// </summary>
    class BitmapBackgroundBinding : MvxAndroidTargetBinding
    {
        public BitmapBackgroundBinding(View view)
            : base(view)
        {
        }

        protected override void SetValueImpl(object target, object value)
        {
            try
            {
                // The cast throws for a target that is not a View, and unboxing below throws for a
                // value that is not an int; both errors are logged and rethrown.
                var c = (View)target;
                //Tear down drawable if currently playing an animation
                if (c.Background is AnimationDrawable)
                {
                    (c.Background as AnimationDrawable).Stop();
                }

                c.SetBackgroundResource((int)value);
                // A new AnimationDrawable background is started here; the previous one was stopped
                // above before it was replaced.
                if (c.Background is AnimationDrawable)
                {
                    (c.Background as AnimationDrawable).Start();
                }
            }
            catch (Exception e)
            {
                MvxTrace.Error(e.Message);
                throw;
            }
        }
        public override Type TargetType
        {
            get { return typeof(int); }
        }
    }

    /// <summary>
    /// Gives a TextView a filled, rounded background when the bound bool is true and a stroked
    /// drawable when it is false; a value that is not a bool leaves the view unchanged.
    /// </summary>
    class ButtonBackgroundBinding : MvxAndroidTargetBinding
    {
        public ButtonBackgroundBinding(TextView view)
            : base(view)
        {
        }

        public override void SetValue(object value)
        {
            SetValueImpl(Target, value);
        }

        protected override void SetValueImpl(object target, object value)
        {
            try
            {
                var c = (TextView)target;

                // A null target casts to null and is skipped here; a target of another type throws
                // at the cast instead.
                if (c == null)
                    return;

                if (value is bool)
                {
                    var selected = (bool)value;
                    if (selected)
                    {
                        GradientDrawable shape = new GradientDrawable();
                        // The active theme's button color is used when it is set; otherwise the
                        // app's accent color resource is used.
                        if (!string.IsNullOrEmpty(MvvmCross.App.Instance.ActiveTheme.ColorHexCodeButton))
                        {
                            shape.SetColor(Color.ParseColor(MvvmCross.App.Instance.ActiveTheme.ColorHexCodeButton));
                        }
                        else
                        {
                            shape.SetColor(c.Resources.GetColor(Resource.Color.accent));
                        }
                        // Tablet layouts use 4 and other layouts 10; SetCornerRadius takes pixels,
                        // so these values are not scaled by density, unlike the sizes in
                        // WorkflowColorBinding.
                        if(FlowApplication.IsTabletLayout)
                        {
                            shape.SetCornerRadius(4);
                        }
                        else
                        {
                            shape.SetCornerRadius(10);
                        }
                        
                        c.SetBackgroundDrawable(shape);
                    }
                    else
                    {
                        c.Background = (c.Resources.GetDrawable(Resource.Drawable.quarivioRoundButtonStroke));
                    }
                }
            }
            catch (Exception e)
            {
                MvxTrace.Error(e.Message);
                throw;
            }
        }

        public override Type TargetType
        {
            get { return typeof(int); }
        }
    }

    /// <summary>
    /// Colors a grid cell's background from a ColumnStyle.
    /// </summary>
    class GridBackgroundColorBinding : MvxAndroidTargetBinding
    {
        public GridBackgroundColorBinding(View view)
            : base(view)
        {
        }

        public override void SetValue(object value) => SetValueImpl(this.Target, value);

        protected override void SetValueImpl(object target, object value)
        {
            try
            {
                View view = target as View;
                if (view == null) return;

                // A value of any other type returns quietly, so it is neither logged nor applied.
                if (!(value is GridCell.ColumnStyle)) return;

                GridCell.ColumnStyle style = value as GridCell.ColumnStyle;
                // The style's selection state and light-color flag are passed through, with the
                // third argument fixed to true; GridHighlightColorBinding passes false there.
                Color background = StyleHelper.GetGridColorStyle(style.Color, style.IsSelected, true, style.UseLightColor);

                view.SetBackgroundColor(background);
            }
            catch (Exception e)
            {
                MvxTrace.Error(e.Message);
            }
        }

        public override Type TargetType => typeof(Color);            
    }

    /// <summary>
    /// Takes a plain color string and always asks StyleHelper for the unselected, non-light variant
    /// with the third flag set to false.
    /// </summary>
    class GridHighlightColorBinding : MvxAndroidTargetBinding
    {
        public GridHighlightColorBinding(View view)
            : base(view)
        {
        }

        public override Type TargetType => typeof(Color);

        protected override void SetValueImpl(object target, object value)
        {
            try
            {
                View view = target as View;
                if (view == null) return;

                string style = value as string;

                // A null value or one that is not a string is ignored; an empty string still
                // reaches StyleHelper.
                if(style != null)
                {
                    Color foreground = StyleHelper.GetGridColorStyle(style, false, false, false);
                    view.SetBackgroundColor(foreground);
                }
                
            }
            catch (Exception e)
            {
                MvxTrace.Error(e.Message);
            }
        }
          
    }

    /// <summary>
    /// Applies the lighter background variant of a style string through StyleHelper.
    /// </summary>
    class StyleBackgroundColorBinding : MvxAndroidTargetBinding
    {
        public StyleBackgroundColorBinding(View view)
          : base(view)
        {
        }

        public override void SetValue(object value) => SetValueImpl(this.Target, value);

        protected override void SetValueImpl(object target, object value)
        {
            try
            {
                View view = target as View;
                if (view == null) return;

                // The type check runs before the cast, so wrong types are ignored quietly instead
                // of throwing and being logged.
                if (!(value is string)) return;

                StyleHelper.StyleViewLighterBackground((string)value, view);
            }
            catch (Exception e)
            {
                MvxTrace.Error(e.Message);
            }
        }

        public override Type TargetType => typeof(Color);
    }

    /// <summary>
    /// Follows the same steps as StyleBackgroundColorBinding but calls StyleViewBackground instead
    /// of the lighter variant.
    /// </summary>
    class StyleBackgroundHighlightColorBinding : MvxAndroidTargetBinding
    {
        public StyleBackgroundHighlightColorBinding(View view)
          : base(view)
        {
        }

        public override void SetValue(object value) => SetValueImpl(this.Target, value);

        protected override void SetValueImpl(object target, object value)
        {
            try
            {
                View view = target as View;
                if (view == null) return;

                if (!(value is string)) return;

                StyleHelper.StyleViewBackground((string)value, view);
            }
            catch (Exception e)
            {
                MvxTrace.Error(e.Message);
            }
        }

        public override Type TargetType => typeof(Color);
    }

    /// <summary>
    /// Dims a view with a semi-transparent white overlay when the bound bool is false, and clears
    /// the overlay with a fully transparent color when it is true.
    /// </summary>
    class IsSubtaskEnabledColorBinding : MvxAndroidTargetBinding
    {
        public IsSubtaskEnabledColorBinding(View view)
          : base(view)
        {
        }

        public override void SetValue(object value)
        {
            SetValueImpl(Target, value);
        }

        protected override void SetValueImpl(object target, object value)
        {
            try
            {
                var c = (View)target;

                if (c == null)
                    return;

                if (value is bool)
                {
                    var selected = (bool)value;
                    if(!selected)
                    {
                        // In #AARRGGBB form, alpha 0x80 (128 of 255, about half) lies over white,
                        // so the content below shows through partly faded.
                        c.SetBackgroundColor(Color.ParseColor("#80FFFFFF"));
                    }
                    else
                    {
                        c.SetBackgroundColor(Color.ParseColor("#00000000"));
                    }
                }
            }
            catch (Exception e)
            {
                MvxTrace.Error(e.Message);
                // Unlike the grid and style bindings, this one rethrows after logging.
                throw;
            }
        }

        public override Type TargetType
        {
            get { return typeof(Color); }
        }
    }
}
