/*
 * Checks, through reflection, that C3DxKeyboard passes its device's key presses to handlers on its
 * KeyboardEventDOWN and KeyboardEventUP events, and stops once they are removed.
 */
using System;
using System.Collections.Generic;
using LorsaLor;
using Xunit;

namespace torlaNia.Tests
{
    public class KeyboardTests
    {
        // Has the KeyUp and KeyDown events that C3DxKeyboard finds by name on the device's keyboard
        public class DeviceKeyboard
        {
            public event Action<int> KeyUp;
            public event Action<int> KeyDown;
            public void Press(int key) { KeyDown?.Invoke(key); KeyUp?.Invoke(key); }
        }

        [Fact]
        public void InstanceHandlersAreAttachedAndDetached()
        {
            var device = new DeviceKeyboard();
            Type type = typeof(TDxKeyboardEvent).Assembly.GetType("LorsaLor.C3DxKeyboard");
            // The constructor takes its device by reference, so it is looked up with
            // MakeByRefType.
            object keyboard = type.GetConstructor(new[] { typeof(object).MakeByRefType() }).Invoke(new object[] { device });
            var keys = new List<string>();
            TDxKeyboardEvent up = k => keys.Add("up " + k), down = k => keys.Add("down " + k);

            type.GetEvent("KeyboardEventUP").AddEventHandler(keyboard, up);
            type.GetEvent("KeyboardEventDOWN").AddEventHandler(keyboard, down);
            device.Press(3);
            type.GetEvent("KeyboardEventUP").RemoveEventHandler(keyboard, up);
            type.GetEvent("KeyboardEventDOWN").RemoveEventHandler(keyboard, down);
            device.Press(4);

            // Key 4 is pressed after the handlers were removed and must add nothing, leaving down
            // then up for key 3, in the order Press raises them.
            Assert.Equal(new[] { "down 3", "up 3" }, keys);
        }
    }
}
