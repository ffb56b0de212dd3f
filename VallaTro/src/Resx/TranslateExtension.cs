/*
 * A XAML markup extension that turns a resource key into a one-way binding on the indexer of the
 * Translator singleton.
 */
using System;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace VallaTro.Resx
{
    // You exclude the 'Extension' suffix when using in Xaml markup
    public class TranslateExtension : IMarkupExtension<BindingBase>
    {
        public TranslateExtension(string text)
        {
            Text = text;
        }

        public string Text { get; set; }

        /// <summary>
        /// The non-generic interface member forwards to the typed overload, so both return the same
        /// kind of binding.
        /// </summary>
        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
        {
            return ProvideValue(serviceProvider);
        }

        public BindingBase ProvideValue(IServiceProvider serviceProvider)
        {
            var binding = new Binding()
            {
                Mode = BindingMode.OneWay,
                Path = $"[{Text}]",
                Source = Translator.Instance
            };

            return binding;
        }
    }
}
