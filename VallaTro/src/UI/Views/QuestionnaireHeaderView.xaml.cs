/*
 * Header view for a questionnaire screen. Three bindable properties carry a back-button flag, a
 * title and a close-button flag, and a title change is written straight into the tittle label. The
 * close handler forwards to a view-model created in the constructor. A routing effect for
 * safe-area padding is declared alongside, identified only by its string effect id.
 */
using System;
using System.Web;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using VallaTro.UI.Pages;
using VallaTro.UI.Views;

namespace VallaTro.UI.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class QuestionnaireHeaderView : ContentView
	{
		public QuestionnaireHeaderViewModel viewModel;


		public static readonly BindableProperty NeedBackButtonProperty
	= BindableProperty.Create(nameof(NeedBackButton), typeof(bool), typeof(QuestionnaireHeaderView), null, BindingMode.OneWay, propertyChanged:
										   (b, o, n) => (b as QuestionnaireHeaderView).NeedBackButton = (bool)n);

		/// <summary>
		/// The change callback sets the label text directly, so a bound title shows without the
		/// label binding to this property itself.
		/// </summary>
		public static readonly BindableProperty TittleProperty
			= BindableProperty.Create(nameof(Tittle), typeof(string), typeof(QuestionnaireHeaderView), null, BindingMode.OneWay, propertyChanged:
												   (b, o, n) => (b as QuestionnaireHeaderView).tittle.Text = (string)n);

		public static readonly BindableProperty NeedCloseButtonProperty
		= BindableProperty.Create(nameof(NeedCloseButton), typeof(bool), typeof(QuestionnaireHeaderView), null, BindingMode.OneWay, propertyChanged:
										   (b, o, n) => (b as QuestionnaireHeaderView).NeedCloseButton = (bool)n);

		public QuestionnaireHeaderView()
		{
			InitializeComponent();
			// The view-model is created here rather than taken from BindingContext, so CloseClick
			// always reaches this instance.
			viewModel = new QuestionnaireHeaderViewModel();
		}

		public bool NeedBackButton
		{
			set
			{
				SetValue(NeedBackButtonProperty, value);
			}
			get
			{
				return (bool)GetValue(NeedBackButtonProperty);
			}
		}

		public string Tittle
		{
			set
			{
				SetValue(TittleProperty, value);
			}
			get
			{
				return (string)GetValue(TittleProperty);
			}
		}

		public bool NeedCloseButton
		{
			set
			{
				SetValue(NeedCloseButtonProperty, value);
			}
			get
			{
				return (bool)GetValue(NeedCloseButtonProperty);
			}
		}

		/// <summary>
		/// Close button event handler; it only delegates, so busy checks and navigation live in the
		/// view-model.
		/// </summary>
		public void CloseClick(object sender, EventArgs e)
		{
			viewModel.CloseClick();
		}
	}

	public class SafeAreaPaddingEffect : RoutingEffect
	{
		/// <summary>
		/// The base constructor looks up the platform effect registered under this group-qualified
		/// id.
		/// </summary>
		public SafeAreaPaddingEffect() : base("DorreRex.SafeAreaPaddingEffect")
		{
		}
	}
}
