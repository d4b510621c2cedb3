/*
 * Defines a button whose state images come from one icon path: setting IconImage builds candidate
 * hover, click and disabled paths by inserting suffixes before the extension. Each state takes the
 * first candidate that ResourceManager reports as existing, and falls back to the plain icon
 * otherwise. IconImageResource is a second way in, turning an ImageSource into that same path
 * string. The other dependency properties carry the look (brushes, blur, corner radius, scales,
 * icon size, stretch and margin) for the control's template. That template is found through the
 * default style key set in the static constructor, and OnApplyTemplate sizes its icon image from
 * IconImageWidth and IconImageHeight.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Drawing.Imaging;
using System.Reflection;
using System.IO;
using System.Windows.Interop;
using WPFLauncher.Common;
using WPFLauncher.Util;
using WPFLauncher.Manager;

namespace WPFLauncher.View
{
    /// <summary>
    /// 图片文本按钮
    /// </summary>
    public class ImageTextButton : Button
    {
        /// <summary>
        /// These seven are registered in the static constructor, while the later fields register
        /// inline; both happen before the first instance exists.
        /// </summary>
        public static readonly DependencyProperty CdEnableProperty;
        public static readonly DependencyProperty BindingEnableProperty;
        public static readonly DependencyProperty BlurRadiusProperty;
        public static readonly DependencyProperty BlurColorProperty;
        public static readonly DependencyProperty BlurColorHoverProperty;
        public static readonly DependencyProperty ButtonHoverScaleXProperty;
        public static readonly DependencyProperty ButtonHoverScaleYProperty;

        public ImageTextButton()
        {
            // TryFindResource returns null instead of throwing when the key is missing, so the
            // conversion is only attempted when the resource is present.
            object defaultTime = TryFindResource("DEFAULT_CD_TIME");
            if (defaultTime != null)
                Convert.ToDouble(defaultTime);
        }

        static ImageTextButton()
        {
            // An empty PropertyMetadata leaves the default at default(bool), false, for this
            // property and for BindingEnable.
            CdEnableProperty = DependencyProperty.Register(
                "CdEnable",
                typeof(bool),
                typeof(ImageTextButton),
                new PropertyMetadata()
            );

            BindingEnableProperty = DependencyProperty.Register(
                "BindingEnable",
                typeof(bool),
                typeof(ImageTextButton),
                new PropertyMetadata()
            );

            BlurRadiusProperty = DependencyProperty.Register(
                "BlurRadius",
                typeof(int),
                typeof(ImageTextButton),
                new PropertyMetadata(0)
            );

            // No default is given, so both colors start as default(Color), with every channel 0.
            BlurColorProperty = DependencyProperty.Register("BlurColor", typeof(Color), typeof(ImageTextButton), new PropertyMetadata());
            BlurColorHoverProperty = DependencyProperty.Register("BlurColorHover", typeof(Color), typeof(ImageTextButton), new PropertyMetadata());


            ButtonHoverScaleXProperty = DependencyProperty.Register(
                "ButtonHoverScaleX",
                typeof(double),
                typeof(ImageTextButton),
                new PropertyMetadata((double)1)
            );

            // The default is boxed as float to match the registered type float. WPF rejects a
            // default whose type differs from the property type, which is why each scale's default
            // is cast to its own type.
            ButtonHoverScaleYProperty = DependencyProperty.Register(
                "ButtonHoverScaleY",
                typeof(float),
                typeof(ImageTextButton),
                new PropertyMetadata((float)1)
            );

            // Makes WPF look up the style and template keyed by ImageTextButton instead of using
            // Button's, so the template with the "icon" part comes from that style.
            System.Windows.FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ImageTextButton), new FrameworkPropertyMetadata(typeof(ImageTextButton)));
        }

        public override void OnApplyTemplate()
        {
            // Looks up the template part named "icon". A template without it leaves the icon
            // untouched, and the early return also skips base.OnApplyTemplate.
            Image img = (Image)this.GetTemplateChild("icon");
            if (img == null) return;
            // A size of 0 or less, the default, means the icon keeps the template's own size.
            if (IconImageWidth > 0)
            {
                img.Width = IconImageWidth;
            }
            if (IconImageHeight > 0)
            {
                img.Height = IconImageHeight;
            }

            base.OnApplyTemplate();
        }

        /// <summary>
        /// cd开关
        /// </summary>
        public bool CdEnable
        {
            get { return (bool)GetValue(CdEnableProperty); }
            set { SetValue(CdEnableProperty, value); }
        }

        /// <summary>
        /// 绑定控件开关
        /// </summary>
        public bool BindingEnable
        {
            get { return (bool)GetValue(BindingEnableProperty); }
            set { SetValue(BindingEnableProperty, value); }
        }

        /// <summary>
        /// 模糊水平
        /// </summary>
        public int BlurRadius
        {
            get { return (int)GetValue(BlurRadiusProperty); }
            set { SetValue(BlurRadiusProperty, value); }
        }

        /// <summary>
        /// 底色
        /// </summary>
        public System.Windows.Media.Color BlurColor
        {
            get { return (Color)GetValue(BlurColorProperty); }
            set { SetValue(BlurColorProperty, value); }
        }

        /// <summary>
        /// 底色Hover
        /// </summary>
        public System.Windows.Media.Color BlurColorHover
        {
            get { return (Color)GetValue(BlurColorHoverProperty); }
            set { SetValue(BlurColorHoverProperty, value); }
        }

        /// <summary>
        /// 按下X比例
        /// </summary>
        public double ButtonHoverScaleX
        {
            get { return (double)GetValue(ButtonHoverScaleXProperty); }
            set { SetValue(ButtonHoverScaleXProperty, value); }
        }

        /// <summary>
        /// 按下Y比例
        /// </summary>
        public float ButtonHoverScaleY
        {
            get { return (float)GetValue(ButtonHoverScaleYProperty); }
            set { SetValue(ButtonHoverScaleYProperty, value); }
        }

        /// <summary>
        /// Sets the string property named propertyName by reflection: to value when ResourceManager
        /// knows that resource, else to origin. propertyName must be a public property of the
        /// button's runtime type, since GetProperty returns null for an unknown name.
        /// </summary>
        private static void SetButtonImage(ImageTextButton btn, string propertyName, string value, string origin)
        {
            var toSetProperty = btn.GetType().GetProperty(propertyName);
            if (ResourceManager.ResourceExists(value))
            {
                toSetProperty.SetValue(btn, value, null);
            }
            else
            {
                toSetProperty.SetValue(btn, origin, null);
            }
        }

        /// <summary>
        /// Chooses ButtonHover in order of preference: the hover candidate, then the over
        /// candidate, then the plain icon. A "_hover" file therefore wins when both exist.
        /// </summary>
        private static void SetButtonHoverImage(ImageTextButton btn, string hover, string over, string origin)
        {
            var toSetProperty = btn.GetType().GetProperty("ButtonHover");
            if (ResourceManager.ResourceExists(hover))
            {
                toSetProperty.SetValue(btn, hover, null);
            }
            else if (ResourceManager.ResourceExists(over))
            {
                toSetProperty.SetValue(btn, over, null);
            }
            else
            {
                toSetProperty.SetValue(btn, origin, null);
            }
        }

        /// <summary>
        /// Uses the same fallback chain for ButtonClick, with the click candidate checked before
        /// the selected one.
        /// </summary>
        private static void SetButtonClickImage(ImageTextButton btn, string click, string selected, string origin)
        {
            var toSetProperty = btn.GetType().GetProperty("ButtonClick");
            if (ResourceManager.ResourceExists(click))
            {
                toSetProperty.SetValue(btn, click, null);
            }
            else if (ResourceManager.ResourceExists(selected))
            {
                toSetProperty.SetValue(btn, selected, null);
            }
            else
            {
                toSetProperty.SetValue(btn, origin, null);
            }
        }

        /// <summary>
        /// This is the default icon path. A metadata default does not run IconImageChangeCallback,
        /// so ButtonHover, ButtonClick and ButtonDisable keep their empty defaults until IconImage
        /// is actually set.
        /// </summary>
        private static string m_defaultIconImage = "pack://application:,,,/Resource/Image/touming.png";
        public static readonly DependencyProperty IconImageProperty = DependencyProperty.Register("IconImage", typeof(string), typeof(ImageTextButton), new PropertyMetadata(m_defaultIconImage, IconImageChangeCallback));
        public static readonly DependencyProperty IconImageResourceProperty = DependencyProperty.Register("IconImageResource", typeof(ImageSource), typeof(ImageTextButton), new PropertyMetadata(IconImageResourceChangeCallback));
        /// <summary>
        /// The three state paths start empty and are filled by IconImageChangeCallback. They can
        /// also be set directly, but any later IconImage change overwrites all three.
        /// </summary>
        public static readonly DependencyProperty ButtonHoverProperty = DependencyProperty.Register("ButtonHover", typeof(string), typeof(ImageTextButton), new PropertyMetadata(""));
        public static readonly DependencyProperty ButtonClickProperty = DependencyProperty.Register("ButtonClick", typeof(string), typeof(ImageTextButton), new PropertyMetadata(""));
        public static readonly DependencyProperty ButtonDisableProperty = DependencyProperty.Register("ButtonDisable", typeof(string), typeof(ImageTextButton), new PropertyMetadata(""));
        public static readonly DependencyProperty IsChoosedProperty = DependencyProperty.Register("IsChoosed", typeof(bool), typeof(ImageTextButton), new PropertyMetadata(false));
        /// <summary>
        /// Stretch is kept as a string rather than an enum, with "Uniform" as its default.
        /// </summary>
        public static readonly DependencyProperty IconImageStretchProperty = DependencyProperty.Register("IconImageStretch", typeof(string), typeof(ImageTextButton), new PropertyMetadata("Uniform"));
        /// <summary>
        /// The default of 0 keeps the template's icon size; the size callback only resizes when a
        /// value of 0 or less is assigned.
        /// </summary>
        public static readonly DependencyProperty IconImageWidthProperty = DependencyProperty.Register("IconImageWidth", typeof(int), typeof(ImageTextButton), new PropertyMetadata(0, ButtonSizeChangeCallback));
        /// <summary>
        /// Height shares ButtonSizeChangeCallback with the width, so changing either one re-checks
        /// both sizes.
        /// </summary>
        public static readonly DependencyProperty IconImageHeightProperty = DependencyProperty.Register("IconImageHeight", typeof(int), typeof(ImageTextButton), new PropertyMetadata(0, ButtonSizeChangeCallback));
        public static readonly DependencyProperty IconImageMarginProperty = DependencyProperty.Register("IconImageMargin", typeof(Thickness), typeof(ImageTextButton), new PropertyMetadata(new Thickness(0, 0, 0, 0)));

        public static readonly DependencyProperty PressedBackgroundProperty = DependencyProperty.Register("PressedBackground", typeof(Brush), typeof(ImageTextButton), new PropertyMetadata(Brushes.DarkBlue));
        public static readonly DependencyProperty PressedForegroundProperty = DependencyProperty.Register("PressedForeground", typeof(Brush), typeof(ImageTextButton), new PropertyMetadata(Brushes.White));
        public static readonly DependencyProperty DisableForegroundProperty = DependencyProperty.Register("DisableForeground", typeof(Brush), typeof(ImageTextButton), new PropertyMetadata(Brushes.White));
        public static readonly DependencyProperty MouseOverBackgroundProperty = DependencyProperty.Register("MouseOverBackground", typeof(Brush), typeof(ImageTextButton), new PropertyMetadata(Brushes.RoyalBlue));
        public static readonly DependencyProperty MouseOverForegroundProperty = DependencyProperty.Register("MouseOverForeground", typeof(Brush), typeof(ImageTextButton), new PropertyMetadata(Brushes.White));
        public static readonly DependencyProperty AllowsAnimationProperty = DependencyProperty.Register("AllowsAnimation", typeof(bool), typeof(ImageTextButton), new PropertyMetadata(true));
        /// <summary>
        /// The corner radius defaults to 2 on every corner.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(ImageTextButton), new PropertyMetadata(new CornerRadius(2)));
        public static readonly DependencyProperty ContentDecorationsProperty = DependencyProperty.Register("ContentDecorations", typeof(TextDecorationCollection), typeof(ImageTextButton), new PropertyMetadata(null));
        /// <summary>
        /// 图片接口
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void IconImageChangeCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Take IconImage "img/play.png": ext is ".png" and filename is "img/play". ButtonHover
            // tries img/play_hover.png, then img/play_over.png. ButtonClick tries
            // img/play_click.png, then img/play_selected.png. ButtonDisable tries
            // img/play_disable.png. Each falls back to img/play.png. A path with no extension
            // gives an empty ext, so the suffix goes on the end of the whole path. A null or blank
            // path returns early and leaves the state images as they were.
            var btn = d as ImageTextButton;
            if (btn == null || String.IsNullOrWhiteSpace(btn.IconImage)) return;

            string ext = Path.GetExtension(btn.IconImage);
            string filename = btn.IconImage.Substring(0, btn.IconImage.Length - ext.Length);
            SetButtonHoverImage(btn, filename + "_hover" + ext, filename + "_over" + ext, btn.IconImage);
            SetButtonClickImage(btn, filename + "_click" + ext, filename + "_selected" + ext, btn.IconImage);//先click后selected
            SetButtonImage(btn, "ButtonDisable", filename + "_disable" + ext, btn.IconImage);
        }

        public string IconImage
        {
            get { return (string)GetValue(IconImageProperty); }
            set { SetValue(IconImageProperty, value); }
        }

        /// <summary>
        /// 图片接口（兼容）
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void IconImageResourceChangeCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Assigns the ImageSource's ToString() text to IconImage, which runs
            // IconImageChangeCallback, so the state images are derived from that text just as for
            // a string path. Setting null returns early and leaves IconImage unchanged.
            var btn = d as ImageTextButton;
            if (btn == null || btn.IconImageResource == null) return;

            btn.IconImage = btn.IconImageResource.ToString();
        }

        public ImageSource IconImageResource
        {
            get { return (ImageSource)GetValue(IconImageResourceProperty); }
            set { SetValue(IconImageResourceProperty, value); }
        }

        public string ButtonHover
        {
            get { return (string)GetValue(ButtonHoverProperty); }
            set { SetValue(ButtonHoverProperty, value); }
        }

        public string ButtonClick
        {
            get { return (string)GetValue(ButtonClickProperty); }
            set { SetValue(ButtonClickProperty, value); }
        }

        public string ButtonDisable
        {
            get { return (string)GetValue(ButtonDisableProperty); }
            set { SetValue(ButtonDisableProperty, value); }
        }

        public bool IsChoosed
        {
            get { return (bool)GetValue(IsChoosedProperty); }
            set { SetValue(IsChoosedProperty, value); }
        }

        public string IconImageStretch
        {
            get { return (string)GetValue(IconImageStretchProperty); }
            set { SetValue(IconImageStretchProperty, value); }
        }

        public int IconImageWidth
        {
            get { return (int)GetValue(IconImageWidthProperty); }
            set { SetValue(IconImageWidthProperty, value); }
        }

        public int IconImageHeight
        {
            get { return (int)GetValue(IconImageHeightProperty); }
            set { SetValue(IconImageHeightProperty, value); }
        }

        public Thickness IconImageMargin
        {
            get { return (Thickness)GetValue(IconImageMarginProperty); }
            set { SetValue(IconImageMarginProperty, value); }
        }

        /// <summary>
        /// A size of 0 or less is replaced by the button's Width or Height truncated to int, so
        /// Width 48.7 gives 48. That assignment re-enters this callback, which then finds a
        /// positive value and changes nothing. The default of 0 never triggers the callback,
        /// because no change occurs.
        /// </summary>
        private static void ButtonSizeChangeCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var btn = d as ImageTextButton;
            if (btn == null) return;
            if (btn.IconImageWidth <= 0)
            {
                btn.IconImageWidth = (int)btn.Width;
            }
            if (btn.IconImageHeight <= 0)
            {
                btn.IconImageHeight = (int)btn.Height;
            }
        }

        public Brush PressedBackground
        {
            get { return (Brush)GetValue(PressedBackgroundProperty); }
            set { SetValue(PressedBackgroundProperty, value); }
        }

        public Brush PressedForeground
        {
            get { return (Brush)GetValue(PressedForegroundProperty); }
            set { SetValue(PressedForegroundProperty, value); }
        }

        public Brush DisableForeground
        {
            get { return (Brush)GetValue(DisableForegroundProperty); }
            set { SetValue(DisableForegroundProperty, value); }
        }

        public Brush MouseOverBackground
        {
            get { return (Brush)GetValue(MouseOverBackgroundProperty); }
            set { SetValue(MouseOverBackgroundProperty, value); }
        }

        public Brush MouseOverForeground
        {
            get { return (Brush)GetValue(MouseOverForegroundProperty); }
            set { SetValue(MouseOverForegroundProperty, value); }
        }

        public bool AllowsAnimation
        {
            get { return (bool)GetValue(AllowsAnimationProperty); }
            set { SetValue(AllowsAnimationProperty, value); }
        }

        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        public TextDecorationCollection ContentDecorations
        {
            get { return (TextDecorationCollection)GetValue(ContentDecorationsProperty); }
            set { SetValue(ContentDecorationsProperty, value); }
        }
    }
}
