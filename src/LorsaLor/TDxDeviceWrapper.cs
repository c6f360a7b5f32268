using System;
using System.Reflection;

namespace LorsaLor
{
    /// <summary>
    /// Wraps the 3D mouse driver's COM device. Where no driver is registered, the constructor
    /// throws, and the caller goes on without a 3D mouse.
    /// </summary>
    internal sealed class TDxDeviceWrapper
    {
        private const string DeviceProgID = "TDxInput.Device";

        private readonly object m_oComDevice;
        private readonly Type m_tyComDevice;
        private readonly I3DxSensor m_oSensor;

        public TDxDeviceWrapper()
        {
            m_tyComDevice = Type.GetTypeFromProgID(DeviceProgID, true);
            m_oComDevice = Activator.CreateInstance(m_tyComDevice);
            object oComSensor = m_tyComDevice.InvokeMember("Sensor", BindingFlags.GetProperty, null, m_oComDevice, null);
            m_oSensor = new C3DxSensor(ref oComSensor);
        }

        public I3DxSensor Sensor
        {
            get { return m_oSensor; }
        }

        public void Connect()
        {
            m_tyComDevice.InvokeMember("Connect", BindingFlags.InvokeMethod, null, m_oComDevice, null);
        }
    }
}
