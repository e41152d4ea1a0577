// Projection of a camera attribute set.
public enum CameraMode { Perspective }
