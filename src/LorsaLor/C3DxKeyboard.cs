/*
 * Adapts a COM keyboard object to I3DxKeyboard through reflection. The constructor stores the
 * object and its runtime type. The two event accessors look up the COM type's "KeyUp" or "KeyDown"
 * event by name and attach or detach the caller's handler on that object. Key counts are fixed at
 * zero, and key labels and names are built from the key number alone. Errors raised while
 * attaching or detaching are written to the console rather than thrown.
 */
using System;
using System.Reflection;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Media3D;
using System.ComponentModel.Design;
using System.Windows.Markup;

namespace LorsaLor
{
    internal sealed class C3DxKeyboard : I3DxKeyboard
    {

		#region Attributes

		/// <summary>
		/// Static, so all instances share it: constructing a second instance replaces the object
		/// that earlier instances attach to, while each keeps its own stored type.
		/// </summary>
		static private object m_oComKeyboard = null;
		readonly private Type m_tyComKeyboard;

		#endregion

		#region Constructor

		public C3DxKeyboard(ref object r3DxComKeyboard_p)
		{
			m_oComKeyboard = r3DxComKeyboard_p;
			// A null argument makes GetType throw here, so no instance is created.
			m_tyComKeyboard = m_oComKeyboard.GetType();
		}

		#endregion

		#region Properties

		public int NumOfKeys
		{get{return 0;}}

		public int NumOfProgKeys
		{get{return 0;}}

		#endregion

		#region Methods

		public string GetKeyLabel(int nKey_p)
		{
			// For example, key 3 gives "Button_3.png".
			return "Button_" + nKey_p + ".png";
		}

		public string GetKeyName(int nKey_p)
		{
			return nKey_p.ToString();
		}

		public event	TDxKeyboardEvent	KeyboardEventUP
		{
			add
			{
				try
				{
					// GetEvent returns null when the type has no such event; the next line then
					// throws, and the catch below logs it.
					EventInfo oEvInfo = m_tyComKeyboard.GetEvent("KeyUp");
					// Built from value's target and method, so the handler must match the COM
					// event's handler type; otherwise CreateDelegate throws and nothing is attached.
					Delegate dlgt = Delegate.CreateDelegate(oEvInfo.EventHandlerType, value.Target, value.Method);
					oEvInfo.AddEventHandler(m_oComKeyboard, dlgt);
				}
				catch(Exception e)
				{
					Console.WriteLine("Exception in adding new C3DxKeyboard KeyboardEventUp handler : {0}", e);
				}
			}
			remove
			{
				try
				{
					EventInfo oEvInfo = m_tyComKeyboard.GetEvent("KeyUp");
					// A freshly built delegate still detaches the earlier one, since delegates to
					// the same target and method compare equal.
					Delegate dlgt = Delegate.CreateDelegate(oEvInfo.EventHandlerType, value.Target, value.Method);
					oEvInfo.RemoveEventHandler(m_oComKeyboard, dlgt);
				}
				catch(Exception e)
				{
					Console.WriteLine("Exception in removing C3DxKeyboard KeyboardEventUp handler : {0}", e);
				}
			}
		}

		public event	TDxKeyboardEvent	KeyboardEventDOWN
		{
			add
			{
				try
				{
					// Same lookup and handler conversion as the up event, for "KeyDown".
					EventInfo oEvInfo = m_tyComKeyboard.GetEvent("KeyDown");
					Delegate dlgt = Delegate.CreateDelegate(oEvInfo.EventHandlerType, value.Target, value.Method);
					oEvInfo.AddEventHandler(m_oComKeyboard, dlgt);
				}
				catch(Exception e)
				{
					Console.WriteLine("Exception in adding new C3DxKeyboard KeyboardEventUp handler : {0}", e);
				}
			}
			remove
			{
				try
				{
					EventInfo oEvInfo = m_tyComKeyboard.GetEvent("KeyDown");
					Delegate dlgt = Delegate.CreateDelegate(oEvInfo.EventHandlerType, value.Target, value.Method);
					oEvInfo.RemoveEventHandler(m_oComKeyboard, dlgt);
				}
				catch(Exception e)
				{
					Console.WriteLine("Exception in removing C3DxKeyboard KeyboardEventDown handler : {0}", e);
				}
			}
		}

		#endregion

    }

}
