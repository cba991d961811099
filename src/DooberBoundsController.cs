/*
 * At start, places its children as walls around the visible screen. Children cycle through top,
 * bottom, right and left by index modulo 4. Each is moved to the middle of its edge in world space
 * and given a zero-thickness box collider that spans the edge. The screen extent comes from how
 * the main camera maps screen corners to world space. Every child needs a BoxCollider2D.
 */
using UnityEngine;

public class DooberBoundsController : MonoBehaviour {
    private GameObject[] bounds;

    void Start()
    {
        float x = 0, y = 0, width = 0, height = 0;
        Vector3 position = new Vector3();
        Vector2 size = new Vector2();
        // This is the bottom-left screen corner in world space; all edge positions are offsets
        // from it.
        Vector3 worldOrigin = Camera.main.ScreenToWorldPoint(Vector3.zero);
        float screenWorldWidth = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width,0,0)).x - worldOrigin.x;
        float screenWorldHeight = Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height, 0)).y - worldOrigin.y;

        for (int i = 0; i < this.transform.childCount; i++)
        {
            // For example, on a screen 10 by 6 in world units, child 0 goes to origin + (5, 6)
            // with size (10, 0), the top edge. Child 2 goes to origin + (10, 3) with size (0, 6),
            // the right edge. Children beyond the fourth reuse the same four edges.
            switch (i % 4)
            {
                case 0:
                    x = screenWorldWidth/2;
                    y = screenWorldHeight;
                    width = screenWorldWidth;
                    height = 0;
                    break;
                case 1:
                    x = screenWorldWidth/2;
                    y = 0;
                    width = screenWorldWidth;
                    height = 0;
                    break;
                case 2:
                    x = screenWorldWidth;
                    y = screenWorldHeight/2;
                    width = 0;
                    height = screenWorldHeight;
                    break;
                case 3:
                    x = 0;
                    y = screenWorldHeight/2;
                    width = 0;
                    height = screenWorldHeight;
                    break;
            }
            position.x = worldOrigin.x + x; position.y = worldOrigin.y + y;
            size.x = width; size.y = height;
            GameObject boundObj = this.transform.GetChild(i).gameObject;
            boundObj.transform.position = position;
            ((BoxCollider2D)boundObj.collider2D).size = size;
        }
    }
}
