// Stand-in for the companion device (DeviceManager, DeviceInfo, DeviceType, DeviceKeyCallback): a
// hardware keypad/dialer that the options, key-capture, about and details screens talk to. Nothing
// is connected here: the device type is always "not connected", registered keys never fire, and the
// device info is empty.
using System.Collections.Generic;
using System.Windows.Forms;

namespace ZalriDor.TMGlue
{
	/// <summary>
	/// Called with a registered key's number and its state (1 pressed).
	/// </summary>
	public delegate void DeviceKeyCallback(int keyNumber, int state);

	/// <summary>
	/// The kind of companion device connected.
	/// </summary>
	public enum DeviceType
	{
		NotConnected,
		Dialer,
		Keypad
	}

	/// <summary>
	/// What the connected device reports about itself.
	/// </summary>
	public sealed class DeviceInfo
	{
		public string ProductName { get; set; }
	}

	/// <summary>
	/// The device manager: keeps the keys registered with it; with no device none ever fires.
	/// </summary>
	public sealed class DeviceManager
	{
		private readonly Dictionary<int, string> registered = new Dictionary<int, string>();

		/// <summary>
		/// Drops every registered key.
		/// </summary>
		public void Reset()
		{
			registered.Clear();
		}

		/// <summary>
		/// Registers a key number under a name for a form.
		/// </summary>
		public void Register(Form owner, int keyNumber, string name, DeviceKeyCallback callback)
		{
			registered[keyNumber] = name;
		}

		public DeviceType GetDeviceType()
		{
			return DeviceType.NotConnected;
		}

		public DeviceInfo GetInfo()
		{
			return new DeviceInfo { ProductName = string.Empty };
		}
	}
}
