/*
 * A WPF button that adds a bool IsOn dependency property, registered in the static constructor,
 * for styles or bindings to use.
 */
using System.Windows;
using System.Windows.Controls;

namespace torlaNia
{
	public class lwButton : Button
	{
		public static readonly DependencyProperty IsOnProperty;

		public bool IsOn
		{
			get
			{
				return (bool)GetValue(IsOnProperty);
			}
			set
			{
				SetValue(IsOnProperty, value);
			}
		}

		/// <summary>
		/// The caption, held as the button's content.
		/// </summary>
		public string Label
		{
			get
			{
				// Returns null when Content is not a string.
				return Content as string;
			}
			set
			{
				Content = value;
			}
		}

		static lwButton()
		{
			IsOnProperty = DependencyProperty.Register("IsOn", typeof(bool), typeof(lwButton));
		}
	}
}
