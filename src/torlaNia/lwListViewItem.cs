/*
 * A list view item that adds an error flag, a double AutoUpdate value and a Guid, and supports
 * renaming in place. Enter in a TextBox of the template moves focus to the item. When that TextBox
 * loses focus with changed text, the text goes into NewValue and the bubbling Rename event is
 * raised, so a Rename handler reads the new name from NewValue.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace torlaNia
{
	public class lwListViewItem : ListViewItem
	{
		public static readonly DependencyProperty HasErrorProperty;

		public static readonly RoutedEvent IntervalChangedEvent;

		public static readonly RoutedEvent CheckedChangedEvent;

		public static DependencyProperty AutoUpdateProperty;

		public static readonly RoutedEvent RenameEvent;

		private string guid;

		/// <summary>
		/// Holds the last changed rename text, and nothing here clears it after Rename is handled.
		/// </summary>
		private object newValue;

		public bool HasError
		{
			get
			{
				return (bool)base.GetValue(HasErrorProperty);
			}
			set
			{
				base.SetValue(HasErrorProperty, value);
			}
		}

		public event RoutedEventHandler IntervalChanged
		{
			add
			{
				base.AddHandler(IntervalChangedEvent, value);
			}
			remove
			{
				base.RemoveHandler(IntervalChangedEvent, value);
			}
		}

		public event RoutedEventHandler CheckedChanged
		{
			add
			{
				base.AddHandler(CheckedChangedEvent, value);
			}
			remove
			{
				base.RemoveHandler(CheckedChangedEvent, value);
			}
		}

		public double AutoUpdate
		{
			get
			{
				return (double)base.GetValue(AutoUpdateProperty);
			}
			set
			{
				base.SetValue(AutoUpdateProperty, value);
			}
		}

		public string Guid
		{
			get
			{
				return guid;
			}
			set
			{
				guid = value;
			}
		}

		public object NewValue
		{
			get
			{
				return newValue;
			}
			set
			{
				newValue = value;
			}
		}

		public event RoutedEventHandler Rename
		{
			add
			{
				base.AddHandler(RenameEvent, value);
			}
			remove
			{
				base.RemoveHandler(RenameEvent, value);
			}
		}

		public lwListViewItem()
		{
			// Gives HasError a local value, which in WPF outranks style setters for the same
			// property.
			HasError = false;
		}

		/// <summary>
		/// Enter in a TextBox of the template ends the rename by moving focus to the item.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			// Focusing the item takes keyboard focus from the TextBox, which runs
			// OnLostKeyboardFocus below and so the rename, and the key still reaches base
			// handling.
			if (e.Key == Key.Enter && e.OriginalSource is TextBox)
				Focus();
			base.OnKeyDown(e);
		}

		/// <summary>
		/// Leaving a TextBox of the template with a changed name puts it in NewValue and raises
		/// Rename; Content still holds the old name.
		/// </summary>
		protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
		{
			base.OnLostKeyboardFocus(e);
			TextBox box = e.OriginalSource as TextBox;
			// If Content is not a string, any text counts as changed. With Content "Pump", text
			// "Pump 2" raises Rename and text "Pump" does not.
			if (box != null && box.Text != Content as string)
			{
				NewValue = box.Text;
				RaiseEvent(new RoutedEventArgs(RenameEvent));
			}
		}

		static lwListViewItem()
		{
			HasErrorProperty = DependencyProperty.Register("HasError", typeof(bool), typeof(lwListViewItem));
			// Bubbling lets an ancestor such as the ListView handle these events for every item
			// with one handler.
			IntervalChangedEvent = EventManager.RegisterRoutedEvent("IntervalChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(lwListViewItem));
			CheckedChangedEvent = EventManager.RegisterRoutedEvent("CheckedChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(lwListViewItem));
			AutoUpdateProperty = DependencyProperty.Register("AutoUpdate", typeof(double), typeof(lwListViewItem));
			RenameEvent = EventManager.RegisterRoutedEvent("Rename", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(lwListViewItem));
		}
	}
}
