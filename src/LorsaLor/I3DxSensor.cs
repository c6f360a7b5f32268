namespace LorsaLor
{
    /// <summary>
    /// Raised by the driver each time the sensor cap moves.
    /// </summary>
    public delegate void TDxSensorInputEvent();

    /// <summary>
    /// Raised by the driver when a key of the device goes up or down.
    /// </summary>
    public delegate void TDxKeyboardEvent(int nKey_p);

    /// <summary>
    /// The sensor of a 3D mouse: its current translation and rotation.
    /// </summary>
    public interface I3DxSensor
    {
        event TDxSensorInputEvent SensorInput;
        I3DxVector Translation { get; }
        I3DxRotation Rotation { get; }
    }

    public interface I3DxVector
    {
        double X { get; }
        double Z { get; }
    }

    public interface I3DxRotation
    {
        double Y { get; }
    }

    /// <summary>
    /// The keys of a 3D mouse; no caller reads them through this interface.
    /// </summary>
    public interface I3DxKeyboard
    {
    }
}
