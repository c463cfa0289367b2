/*
 * Exposes a native analytics plugin to C# as static calls. Each call marshals its string arguments
 * with SWIGStringMarshal and forwards them unchanged to a matching GrowthyPluginPINVOKE entry
 * point, keeping no state on the C# side. Enum parameters are cast to int before the call, so the
 * native side sees only their numeric values. The instance part wraps a native pointer in a
 * HandleRef together with an ownership flag, and getCPtr and Dispose read both. The string
 * constants are named for sequential event names and values.
 */
using System;
using System.Runtime.InteropServices;

namespace Growthy {

public class Growthy : IDisposable {
  public const string version = "v1.0.4-Android_v1.0.0-iOS_v1.0.2";
  public const string SEQUENTIAL_EVENT_NAME_INITIAL = "_ini_";
  public const string SEQUENTIAL_EVENT_NAME_GAMELOOP = "_gl_";
  public const string SEQUENTIAL_EVENT_VALUE_SPLASH = "_spl_";
  public const string SEQUENTIAL_EVENT_VALUE_BEFORE_LOGIN = "_bl_";
  public const string SEQUENTIAL_EVENT_VALUE_AFTER_LOGIN = "_al_";
  public const string SEQUENTIAL_EVENT_VALUE_GAME_START = "_gs_";
  public const string SEQUENTIAL_EVENT_VALUE_GAME_END = "_ge_";
  /// <summary>
  /// The HandleRef pairs the native pointer with this object, so the wrapper is not collected while
  /// a native call that received the handle is still running.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// True when this wrapper is taken to own the native memory; Dispose checks it before releasing
  /// the pointer.
  /// </summary>
  protected bool swigCMemOwn;

  internal Growthy(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(Growthy obj) {
    // A null wrapper maps to a zero handle, so callers can pass null through to native code
    // without dereferencing it.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  public virtual void Dispose() {
    lock(this) {
      // Trace with ownership set: the first call clears swigCMemOwn and throws, which leaves the
      // pointer in place and skips SuppressFinalize. A second call finds ownership false, zeroes
      // the pointer and reaches SuppressFinalize. Without ownership, a single call does both.
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          throw new MethodAccessException("C++ destructor does not have public access");
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// These numbers are what setLoginUser sends after its int cast, so renumbering them changes the
  /// value native code receives.
  /// </summary>
  public enum UserLoginType {
    UserLoginTypeLine = 0,
    UserLoginTypeGuest = 1,
    UserLoginTypeOther = 2,
    UserLoginTypeBeforeLogin = 3
  }

  /// <summary>
  /// Passed as an int by the initialize overload that takes a phase in place of a config key.
  /// </summary>
  public enum GrowthySDKPhase {
    GrowthySDKPhaseSandbox = 0,
    GrowthySDKPhaseReal = 1
  }

  public static void initialize(string appId, string configKey) {
    // Each argument gets its own SWIGStringMarshal, and that object's swigCPtr is the value handed
    // to the native entry point.
    GrowthyPluginPINVOKE.CSharp_Growthy_initialize__SWIG_0(new GrowthyPluginPINVOKE.SWIGStringMarshal(appId).swigCPtr, new GrowthyPluginPINVOKE.SWIGStringMarshal(configKey).swigCPtr);
  }

  public static void initialize(string appId, GrowthySDKPhase phase) {
    GrowthyPluginPINVOKE.CSharp_Growthy_initialize__SWIG_1(new GrowthyPluginPINVOKE.SWIGStringMarshal(appId).swigCPtr, (int)phase);
  }

  public static void setLoginUser(string userId, UserLoginType loginType) {
    GrowthyPluginPINVOKE.CSharp_Growthy_setLoginUser(new GrowthyPluginPINVOKE.SWIGStringMarshal(userId).swigCPtr, (int)loginType);
  }

  public static void start() {
    GrowthyPluginPINVOKE.CSharp_Growthy_start();
  }

  public static void stop() {
    GrowthyPluginPINVOKE.CSharp_Growthy_stop();
  }

  public static void saveLaunchUri(string launchUrl) {
    GrowthyPluginPINVOKE.CSharp_Growthy_saveLaunchUri(new GrowthyPluginPINVOKE.SWIGStringMarshal(launchUrl).swigCPtr);
  }

  /// <summary>
  /// The profile JSON text is passed as-is without being parsed here, and isUpdate is forwarded as
  /// a bool next to it.
  /// </summary>
  public static void sendProfile(string profileJson, bool isUpdate) {
    GrowthyPluginPINVOKE.CSharp_Growthy_sendProfile(new GrowthyPluginPINVOKE.SWIGStringMarshal(profileJson).swigCPtr, isUpdate);
  }

  /// <summary>
  /// The JSON comes first and the event name second. trackSequentialEvent below likewise takes the
  /// value before the name, so swapped arguments still compile.
  /// </summary>
  public static void trackCustomEvent(string eventJson, string eventName) {
    GrowthyPluginPINVOKE.CSharp_Growthy_trackCustomEvent(new GrowthyPluginPINVOKE.SWIGStringMarshal(eventJson).swigCPtr, new GrowthyPluginPINVOKE.SWIGStringMarshal(eventName).swigCPtr);
  }

  public static void flushCustomEvents() {
    GrowthyPluginPINVOKE.CSharp_Growthy_flushCustomEvents();
  }

  public static void trackSequentialEvent(string seqValue, string seqName) {
    GrowthyPluginPINVOKE.CSharp_Growthy_trackSequentialEvent(new GrowthyPluginPINVOKE.SWIGStringMarshal(seqValue).swigCPtr, new GrowthyPluginPINVOKE.SWIGStringMarshal(seqName).swigCPtr);
  }

  public static void flushSequentialEvents() {
    GrowthyPluginPINVOKE.CSharp_Growthy_flushSequentialEvents();
  }

  public static void trackPresentSentEvent(string content, string mid, string tags) {
    GrowthyPluginPINVOKE.CSharp_Growthy_trackPresentSentEvent(new GrowthyPluginPINVOKE.SWIGStringMarshal(content).swigCPtr, new GrowthyPluginPINVOKE.SWIGStringMarshal(mid).swigCPtr, new GrowthyPluginPINVOKE.SWIGStringMarshal(tags).swigCPtr);
  }

  public static void flushPresentSentEvents() {
    GrowthyPluginPINVOKE.CSharp_Growthy_flushPresentSentEvents();
  }

  public static void trackPresentReceivedEventFromUser(string content, string mid, string tags) {
    GrowthyPluginPINVOKE.CSharp_Growthy_trackPresentReceivedEventFromUser(new GrowthyPluginPINVOKE.SWIGStringMarshal(content).swigCPtr, new GrowthyPluginPINVOKE.SWIGStringMarshal(mid).swigCPtr, new GrowthyPluginPINVOKE.SWIGStringMarshal(tags).swigCPtr);
  }

  public static void trackPresentReceivedEventFromAdmin(string content, string tags) {
    GrowthyPluginPINVOKE.CSharp_Growthy_trackPresentReceivedEventFromAdmin(new GrowthyPluginPINVOKE.SWIGStringMarshal(content).swigCPtr, new GrowthyPluginPINVOKE.SWIGStringMarshal(tags).swigCPtr);
  }

  public static void flushPresentReceivedEvents() {
    GrowthyPluginPINVOKE.CSharp_Growthy_flushPresentReceivedEvents();
  }

  /// <summary>
  /// A single native call. The per-kind flush methods above each map to their own entry points.
  /// </summary>
  public static void flushAllEvents() {
    GrowthyPluginPINVOKE.CSharp_Growthy_flushAllEvents();
  }
}

}
