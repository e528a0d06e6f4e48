using System;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.Util;
using ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls;
using ElbeRix.Flow.Client.Android.Helpers;
using Color = Android.Graphics.Color;
using Typeface = Android.Graphics.Typeface;
using TypefaceStyle = Android.Graphics.TypefaceStyle;

namespace ElbeRix.Flow.Client.Android.Views.Execution.Controls
{
    class ListPresentationView : LinearLayout, IExecutionControl
    {
        private TextView labelView;
        private Context context;
        private ListPresentationViewModel model;

        public ListPresentationView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Orientation = Orientation.Vertical;
            this.context = context;

            labelView = new TextView(context);
            labelView.SetTextColor(Resources.GetColor(Resource.Color.front_color));
            AddView(labelView);
        }

        public ListPresentationViewModel Model
        {
            get { return model; }
            set
            {
                model = value;
                // Removes every child after the label at index 0; when only the label exists the
                // count is 0, so nothing is removed.
                RemoveViews(1, ChildCount - 1);
                if (model != null)
                {

                    labelView.Text = model.Prompt;
                    labelView.Visibility = string.IsNullOrEmpty(model.Prompt) ? ViewStates.Gone : ViewStates.Visible;

                    var icon = Color.ParseColor("#FF4A83B2");
                    var blackie = Color.Black;
                    // A height of 1 makes each separator a one-pixel line; this one params object
                    // is shared by every separator, with 4 dp margins above and below.
                    var layoutParams = new LinearLayout.LayoutParams(
                        ViewGroup.LayoutParams.MatchParent,
                        1);
                        
                    layoutParams.SetMargins(0, this.DpToPx(4), 0, this.DpToPx(4));
                    // Holds the last group header shown. Rows with empty GroupText neither open a
                    // header nor reset it, so groups A, none, A produce just one header.
                    var group = "";
                    foreach (var row in model.Rows)
                    {
                        if (!string.IsNullOrEmpty(row.GroupText) && row.GroupText != group)
                        {
                            var grSep1 = new View(context);
                            grSep1.SetBackgroundColor(blackie);
                            AddView(grSep1, layoutParams);
                            var groupTextView = new TextView(context)
                                {
                                    Text = row.GroupText
                                };
                            groupTextView.SetTextSize(ComplexUnitType.Sp, 12);
                            groupTextView.SetTypeface(Typeface.DefaultBold, TypefaceStyle.Normal);
                            groupTextView.SetTextColor(icon);

                            AddView(groupTextView);
                            group = row.GroupText;

                            var grSep2 = new View(context);
                            grSep2.SetBackgroundColor(blackie);
                            AddView(grSep2, layoutParams);
                        }
                        // Holds the large text and, when present, the arrow icon side by side.
                        var rowLayout = new LinearLayout(Context) { Orientation = Orientation.Horizontal };

                        // Each closure captures its own row's target, since the variable is
                        // declared inside the loop.
                        var uri = row.HyperlinkTarget;
                        var mainLayout = new LinearLayout(Context) { Orientation = Orientation.Horizontal };
                        var colorStrip = new TextView(context);
                        colorStrip.SetPadding(4, 0, 4, 0);
                        colorStrip.LayoutParameters = new LinearLayout.LayoutParams(
                            ViewGroup.LayoutParams.WrapContent,
                            ViewGroup.LayoutParams.MatchParent);

                        var internalLayout = new LinearLayout(Context) { Orientation = Orientation.Vertical };
                        internalLayout.SetPadding(8, 8, 8, 8);

                        var largeTextView = new TextView(context)
                        {
                            Text = row.LargeText
                        };
                        var smallTextView = new TextView(context)
                        {
                            Text = row.SmallText
                        };

                        Action<object, EventArgs> itemAction = (s, e) =>
                          {
                              if (string.IsNullOrWhiteSpace(uri))
                              {
                                return;
                              }

                              var url = uri;

                              if (!url.ToUpper().StartsWith("HTTP://") && !url.ToUpper().StartsWith("HTTPS://"))
                              {
                                  url = "http://" + url;
                              }

                              var intent = new Intent(Intent.ActionView);
                              intent.SetData(global::Android.Net.Uri.Parse(url));
                              context.StartActivity(intent);
                              
                            return;
                          };

                        largeTextView.SetTextSize(ComplexUnitType.Sp, 12);
                        largeTextView.SetTypeface(Typeface.DefaultBold, TypefaceStyle.Normal);
                        largeTextView.SetTextColor(Color.Black);

                        smallTextView.SetTextSize(ComplexUnitType.Sp, 10);
                        smallTextView.SetTextColor(Color.DarkGray);

                        rowLayout.AddView(largeTextView);

                        // Compared only with the empty string, so a null or whitespace-only target
                        // also gets the arrow, and tapping it then has no effect.
                        if (uri != string.Empty)
                        {
                            // The icon size is in raw pixels, unlike the separator margins, which
                            // are converted from dp.
                            var iconParams = new LinearLayout.LayoutParams(15, 15);
                            iconParams.Gravity = GravityFlags.CenterVertical;
                            iconParams.SetMargins(10, 0, 0, 0);
                            var icn = new ImageView(Context);
                            icn.SetImageResource(Resource.Drawable.ElbeRix_arrow);
                            icn.LayoutParameters = iconParams;
                            icn.Click+= (o, args) => itemAction(o,args);
                            rowLayout.AddView(icn);
                        }
                        
                        // The row style is applied to the entry layout and strip before their
                        // children are added.
                        StyleHelper.StyleRow(row.ItemStyle, mainLayout, colorStrip);
                        internalLayout.AddView(rowLayout);
                        internalLayout.AddView(smallTextView);
                        mainLayout.AddView(colorStrip);
                        mainLayout.AddView(internalLayout);
                        // Each entry is appended right after any header it triggered, so the list
                        // follows the order of model.Rows.
                        AddView(mainLayout);
                    
                        // Both texts and the arrow share one itemAction, so tapping any of them
                        // opens the same target.
                        largeTextView.Click += (o, args) => itemAction(o,args);
                        smallTextView.Click += (o, args) => itemAction(o,args);
                    }
                }
                // Setting a model replaces any rows that are already shown. Only the label is
                // created in the constructor.
                Visibility = model != null ? ViewStates.Visible : ViewStates.Gone;
            }
        }
    }
}
