/*
 * Drives a tutorial overlay. Every frame it feeds the target RectTransform's screen rectangle into
 * the overlay Image's material, either as a box or as a circle, so a shader can cut a highlight
 * there. As an ICanvasRaycastFilter it also makes the overlay let clicks through only inside that
 * rectangle. SetTarget swaps the highlighted element, and GetCenter and GetScreenPos give the same
 * rectangle to other code.
 */
using UnityEngine;
using UnityEngine.UI;

using FenleLio.UI;


/// <summary>
/// Using for tutorial effect
/// Pass RectTransform to shader 
/// Remember to use the right shader
/// Set target to the element to highlight
/// </summary>
public class TutorialRectToShaderSetter : MonoBehaviour , ICanvasRaycastFilter 
{
    /// <summary>
    /// Element to highlight; when null the overlay catches raycasts everywhere and the material's
    /// main texture is cleared.
    /// </summary>
    public RectTransform target;
    public Image image;
    Material tempMaterial;

    /// <summary>
    /// True sends the rectangle as a box; false sends a circle around its center.
    /// </summary>
    public bool useBlock = true;
    private void Start()
    {
        UpdateMaterial();
    }
    void Update()
    {
        // Runs every frame so the hole follows the target if it moves or resizes.
        UpdateMaterial();
    }

    [ContextMenu("Update Material")]
    public void UpdateMaterial()
    {
        if (image != null && image.material != null)
        {
            if (tempMaterial == null)
            {

                // In play mode the material is copied once so the shared asset is not changed; in
                // the editor the asset itself is edited.
                if (Application.isPlaying)
                    tempMaterial = Instantiate(image.material);
                else
                    tempMaterial = image.material;
            }

            if (target != null)
            {
                var screenRect = target.GetScreenPos(true);

                if (useBlock)
                {
                    tempMaterial.SetVector("_IgnoreUV", screenRect);
                }
                else
                {
                    var center = screenRect.GetVector2Center();

                    // Packs center x and y, then as radius the distance from the center to the
                    // point made of the rect's x and y, with -1 in w.
                    var circle = new Vector4(center.x, center.y, (center - screenRect.GetVector2XY()).magnitude, -1);

                    tempMaterial.SetVector("_IgnoreUVCircle", circle);
                    // Height over width, e.g. 1080 / 1920 = 0.5625 on a 1920x1080 screen.
                    tempMaterial.SetFloat("aspectRatio", (float)Screen.height / Screen.width);
                }

                var targetImage = target.GetComponent<Image>();

                if (targetImage == null)
                {
                    var targetButton = target.GetComponent<UI_Button>();
                    if (targetButton != null)
                    {
                        targetImage = targetButton.targetGraphic as Image;
                    }
                }

                if (targetImage != null && targetImage.sprite != null)
                {
                    tempMaterial.SetTexture("_MainTex", targetImage.sprite.texture);
                }
            }
            else
            {
                tempMaterial.SetTexture("_MainTex", null);
            }

            image.material = tempMaterial;
        }
    }

    void OnDestroy()
    {
        // Only the play mode copy is destroyed; in the editor tempMaterial is the asset itself.
        if (Application.isPlaying && tempMaterial != null)
            Destroy(tempMaterial);
    }

    void OnDrawGizmos()
    {
        if (target == null) return;

        Vector3[] corners = new Vector3[4];
        target.GetWorldCorners(corners);

        for (int i = 0; i < corners.Length; i++)
        {
            // Wraps index 3 back to 0 so the four corners form a closed outline.
            Gizmos.DrawLine(corners[i], corners[(i + 1) < corners.Length ? (i + 1) : 0]);
        }

    }

    void Reset()
    {
        // Unity calls Reset when the component is added or reset, so the Image on this object is
        // picked by default.
        image = GetComponent<Image>();
    }

    public void SetTarget(RectTransform newTarget)
    {
        target = newTarget;
        UpdateMaterial();
    }

    public Vector2 GetCenter()
    {
        if (target != null)
        {
            return target.GetScreenPos(false).GetVector2Center();
        }
        return Vector2.zero;
    }

    public Vector4 GetScreenPos(bool devideByScreen = false)
    {
        if (target != null)
        {
            return target.GetScreenPos(devideByScreen);
        }
        return Vector4.zero;
    }

    public bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
    {
        if (target == null) return true;

        var canvas = target.GetComponentInParent<Canvas>();
        var targetRect = target.GetScreenPos(true);
        // Treats x,y as the rect's minimum corner and z,w as its maximum; the screen point is
        // divided by the canvas pixel size so both sides use the same fractional units.
        bool isBlock = Intersection.PointInsideBox(new Intersection.Box(new Vector2(targetRect.x, targetRect.y), new Vector2(targetRect.z - targetRect.x, targetRect.w - targetRect.y)), screenPoint.Div(new Vector2(canvas.pixelRect.width, canvas.pixelRect.height)));

        // Returning false inside the target lets the click reach the element beneath; everywhere
        // else the overlay catches it.
        return !isBlock;
    }
}
