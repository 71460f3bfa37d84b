/*
 * Declares plain data types for an iOS AR layer: value structs for anchors, frames, hit-test
 * results, geometry, texture handles and video parameters, and long- or int-backed enums for error
 * codes, tracking state and session options, plus one line-resolution enum in the UI extensions
 * namespace. None of the structs has methods; they only group fields. UnityARHitTestResult mirrors
 * ARHitTestResult field for field except for the anchor. internal_UnityARCamera groups camera
 * matrices, tracking state and reason, and UnityVideoParams.
 */
using System;

namespace UnityEngine.UI.Extensions
{
  public enum ResolutionMode
  {
    None,
    PerSegment,
    PerLine,
  }
}

namespace UnityEngine.XR.iOS
{
  public struct ARAnchor
  {
    public string identifier;
    public Matrix4x4 transform;
  }

  /// <summary>
  /// Backed by long; the codes are grouped by hundreds, with 100 to 102 in one block and 200
  /// starting another.
  /// </summary>
  public enum ARErrorCode : long
  {
    ARErrorCodeUnsupportedConfiguration = 100, // 0x0000000000000064
    ARErrorCodeSensorUnavailable = 101, // 0x0000000000000065
    ARErrorCodeSensorFailed = 102, // 0x0000000000000066
    ARErrorCodeWorldTrackingFailed = 200, // 0x00000000000000C8
  }

  public struct ARFrame
  {
    public double timestamp;
    public IntPtr capturedImage;
    public ARCamera camera;
    /// <summary>
    /// Private, unlike every other field in ARFrame, so code outside the struct cannot read the
    /// light estimate through a frame.
    /// </summary>
    private ARLightEstimate lightEstimate;
  }

  public struct ARHitTestResult
  {
    public ARHitTestResultType type;
    public double distance;
    public Matrix4x4 localTransform;
    public Matrix4x4 worldTransform;
    public string anchorIdentifier;
    public bool isValid;
  }

  /// <summary>
  /// Flags makes these combinable bit masks, and each value is a distinct power of two, so
  /// FeaturePoint | HorizontalPlane is 3 and ExistingPlane | ExistingPlaneUsingExtent is 24.
  /// </summary>
  [Flags]
  public enum ARHitTestResultType : long
  {
    ARHitTestResultTypeFeaturePoint = 1,
    ARHitTestResultTypeHorizontalPlane = 2,
    ARHitTestResultTypeVerticalPlane = 4,
    ARHitTestResultTypeExistingPlane = 8,
    ARHitTestResultTypeExistingPlaneUsingExtent = 16, // 0x0000000000000010
  }

  public struct ARLightEstimate
  {
    public double ambientIntensity;
  }

  public struct ARPlaneAnchor
  {
    public string identifier;
    public Matrix4x4 transform;
    public ARPlaneAnchorAlignment alignment;
    public Vector3 center;
    public Vector3 extent;
  }

  public enum ARPlaneAnchorAlignment : long
  {
    /// <summary>
    /// Only one alignment is declared, at 0, so a new ARPlaneAnchor's alignment field already reads
    /// Horizontal.
    /// </summary>
    ARPlaneAnchorAlignmentHorizontal = 0, // 0x0000000000000000
  }

  public struct ARPoint
  {
    public double x;
    public double y;
  }

  public struct ARRect
  {
    public ARPoint origin;
    public ARSize size;
  }

  public struct ARSize
  {
    public double width;
    public double height;
  }

  public struct ARTextureHandles
  {
    public IntPtr textureY;
    public IntPtr textureCbCr;
  }

  public enum ARTrackingQuality : long
  {
    ARTrackingQualityNotAvailable,
    ARTrackingQualityLimited,
    ARTrackingQualityPoor,
    ARTrackingQualityGood,
  }

  public enum ARTrackingState
  {
    ARTrackingStateNotAvailable,
    ARTrackingStateLimited,
    ARTrackingStateNormal,
  }

  public enum ARTrackingStateReason
  {
    ARTrackingStateReasonNone,
    ARTrackingStateReasonInitializing,
    ARTrackingStateReasonExcessiveMotion,
    ARTrackingStateReasonInsufficientFeatures,
  }

  public struct ARUserAnchor
  {
    public string identifier;
    public Matrix4x4 transform;
  }

  public enum UnityARAlignment
  {
    UnityARAlignmentGravity,
    UnityARAlignmentGravityAndHeading,
    UnityARAlignmentCamera,
  }

  public struct UnityARHitTestResult
  {
    public ARHitTestResultType type;
    public double distance;
    public Matrix4x4 localTransform;
    public Matrix4x4 worldTransform;
    /// <summary>
    /// Holds a raw pointer where ARHitTestResult holds the anchorIdentifier string; the other
    /// fields match.
    /// </summary>
    public IntPtr anchor;
    public bool isValid;
  }

  public enum UnityARPlaneDetection
  {
    None,
    Horizontal,
  }

  /// <summary>
  /// The two values are separate bits, so both options together are 3, but without the Flags
  /// attribute ToString on 3 prints the number rather than both names.
  /// </summary>
  public enum UnityARSessionRunOption
  {
    ARSessionRunOptionResetTracking = 1,
    ARSessionRunOptionRemoveExistingAnchors = 2,
  }

  [Serializable]
  public struct UnityVideoParams
  {
    public int yWidth;
    public int yHeight;
    public int screenOrientation;
    public float texCoordScale;
    public IntPtr cvPixelBufferPtr;
  }

  /// <summary>
  /// Internal, so only this assembly can use it; ambientIntensity is a float here while
  /// ARLightEstimate stores a double, and getPointCloudData is an unsigned int, not a bool.
  /// </summary>
  internal struct internal_UnityARCamera
  {
    public UnityARMatrix4x4 worldTransform;
    public UnityARMatrix4x4 projectionMatrix;
    public ARTrackingState trackingState;
    public ARTrackingStateReason trackingReason;
    public UnityVideoParams videoParams;
    public float ambientIntensity;
    public uint getPointCloudData;
  }
}
