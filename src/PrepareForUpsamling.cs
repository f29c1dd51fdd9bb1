/*
 * Redirects the attached camera to render into ScreenUpsampler.downSampledImage instead of the
 * screen.
 */
using UnityEngine;
using Trollpants;

[RequireComponent(typeof(Camera))]
public class PrepareForUpsamling : MonoBehaviour {
    Camera downSampleCamera;
    Rect orgCameraRect;

    void Awake() {

    }

    void Start() {
        downSampleCamera = GetComponent<Camera>();
        // The texture is read only once here; assigning a new one later leaves this camera drawing
        // into the old one.
        downSampleCamera.targetTexture = ScreenUpsampler.downSampledImage;
    }

    void Update() {
    }
}
