/*
 * A list view item that carries a bool IOStatus dependency property and a Guid string. Dispose,
 * which the finalizer also runs, clears Guid only on its first call and marks the item disposed.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace torlaNia
{
	public class lwIOListViewItem : ListViewItem
	{
		private bool disposed;

		private int instanceCount;

		private static readonly DependencyProperty IOStatusProperty;

		private string guid;

		public bool IOStatus
		{
			get
			{
				return (bool)GetValue(IOStatusProperty);
			}
			set
			{
				SetValue(IOStatusProperty, value);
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

		public lwIOListViewItem()
		{
			instanceCount++;
		}

		~lwIOListViewItem()
		{
			Dispose();
		}

		public void Dispose()
		{
			if (!disposed)
			{
				Guid = null;
			}
			disposed = true;
			// Once Dispose has been called directly, this keeps the finalizer from calling it
			// again.
			GC.SuppressFinalize(this);
			instanceCount--;
		}

		static lwIOListViewItem()
		{
			IOStatusProperty = DependencyProperty.Register("IOStatus", typeof(bool), typeof(lwIOListViewItem));
		}
	}
}
