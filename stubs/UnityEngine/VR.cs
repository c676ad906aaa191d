// Stands in for the engine's VR API: no device is present; settings keep the values set on them.
using System;

namespace UnityEngine.VR
{
	public enum VRDeviceType { None = 0, Stereo = 1, Split = 2, Oculus = 3, PlayStationVR = 4 }
	public enum VRNode { LeftEye, RightEye, CenterEye, Head }

	public sealed class VRSettings
	{
		public static bool enabled { get; set; }
		public static bool showDeviceView { get; set; }
		public static float renderScale { get; set; } = 1;
		public static VRDeviceType loadedDevice { get; set; }
	}

	public sealed class VRDevice
	{
		public static bool isPresent { get { return false; } }
		public static string family { get { return "none"; } }
		public static string model { get { return ""; } }
		public static IntPtr GetNativePtr() { return IntPtr.Zero; }
	}

	public class InputTracking
	{
		/// <summary>
		/// Every node reports zero position and identity rotation, unlike Unity, which returns the
		/// tracked pose.
		/// </summary>
		public static Vector3 GetLocalPosition(VRNode node) { return Vector3.zero; }
		public static Quaternion GetLocalRotation(VRNode node) { return Quaternion.identity; }
		public static void Recenter() { }
	}
}
