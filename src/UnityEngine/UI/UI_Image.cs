/*
 * An Image variant that can draw a Simple sprite from the sprite's own vertices, uvs and triangles
 * instead of a quad. It can also draw nothing when no sprite is set and dontDrawQuad is on.
 * OnPopulateMesh picks the path. GetDrawingDimensions returns the drawn rect as (xMin, yMin, xMax,
 * yMax), and GenerateMeshSprite scales the sprite vertices to fit it.
 */
namespace UnityEngine.UI{
    [AddComponentMenu("UI/UI_Image", 11)]
    public class UI_Image : Image {
        public bool dontDrawQuad = false;
        public bool useSpriteMesh = false;
        protected override void OnPopulateMesh(VertexHelper toFill) {
            // Clearing the helper leaves an empty mesh, so the Graphic stays active but renders
            // nothing.
            if( overrideSprite == null && dontDrawQuad ){
                toFill.Clear();
                return;
            }

            if (overrideSprite != null && type == Type.Simple && useSpriteMesh)
            {
                GenerateMeshSprite(toFill, preserveAspect);
            }else{
                base.OnPopulateMesh(toFill);
            }
        }

        void GenerateMeshSprite(VertexHelper vh, bool lPreserveAspect)
        {
            var dim = GetDrawingDimensions(lPreserveAspect);
            var verts = overrideSprite.vertices;
            var uvs = overrideSprite.uv;
            var tris = overrideSprite.triangles;
            var color32 = this.color;
 
            // Scale factors map sprite vertices onto the drawn rect. With pixelsPerUnit 1, a 100
            // px wide sprite and a 200 px wide rect, ppu = 1/100*100 = 1 and size.x = 200, so a
            // vertex at x 0.5 lands at 100 before the pivot offset.
            var ppu = pixelsPerUnit / overrideSprite.rect.width;
            var ppul = pixelsPerUnit / overrideSprite.rect.height;
            ppu *= 100f;
            ppul *= 100f;
            var size = new Vector2(Mathf.Abs(dim.x - dim.z) * ppu, Mathf.Abs(dim.y - dim.w) * ppul);
            var offset = new Vector2(rectTransform.pivot.x - 0.5f, rectTransform.pivot.y - 0.5f);
            // Vertices are placed around the centre, so a non-centre pivot shifts them: pivot x 0
            // on a 200 wide rect gives offset -0.5 and ppOffset.x = +100.
            var ppOffset = -new Vector2(rectTransform.rect.width * offset.x, rectTransform.rect.height * offset.y);
            vh.Clear();
            for (int i = 0; i < verts.Length; i++){
                vh.AddVert(new Vector3(verts[i].x * size.x + ppOffset.x, verts[i].y * size.y + ppOffset.y), color32, new Vector2(uvs[i].x,uvs[i].y));
            }
            for (int i = 0; i < tris.Length; i += 3) vh.AddTriangle(tris[i], tris[i + 1], tris[i + 2]);
        }

        Vector4 GetDrawingDimensions(bool shouldPreserveAspect)
        {
            var padding = overrideSprite == null ? Vector4.zero : UnityEngine.Sprites.DataUtility.GetPadding(overrideSprite);
            // Padding is ignored on the sprite-mesh path, where the sprite's own vertices define
            // the shape.
            if (type == Type.Simple && useSpriteMesh)
                padding = new Vector4();
            var spriteSize = overrideSprite == null ? Vector2.zero : new Vector2(overrideSprite.rect.width, overrideSprite.rect.height);

            Rect r = GetPixelAdjustedRect();

            int spriteW = Mathf.RoundToInt(spriteSize.x);
            int spriteH = Mathf.RoundToInt(spriteSize.y);

            var v = new Vector4(
                padding.x / spriteW,
                padding.y / spriteH,
                (spriteW - padding.z) / spriteW,
                (spriteH - padding.w) / spriteH);

            // Preserve aspect shrinks one axis and slides it by the pivot. A 200x100 sprite in a
            // 100x100 rect has ratio 2 > 1, so height becomes 50 and y moves up 25 with pivot y
            // .5.
            if (shouldPreserveAspect && spriteSize.sqrMagnitude > 0.0f)
            {
                var spriteRatio = spriteSize.x / spriteSize.y;
                var rectRatio = r.width / r.height;

                if (spriteRatio > rectRatio)
                {
                    var oldHeight = r.height;
                    r.height = r.width * (1.0f / spriteRatio);
                    r.y += (oldHeight - r.height) * rectTransform.pivot.y;
                }
                else
                {
                    var oldWidth = r.width;
                    r.width = r.height * spriteRatio;
                    r.x += (oldWidth - r.width) * rectTransform.pivot.x;
                }
            }

            v = new Vector4(
                r.x + r.width * v.x,
                r.y + r.height * v.y,
                r.x + r.width * v.z,
                r.y + r.height * v.w
            );

            return v;
        }

    }
}
