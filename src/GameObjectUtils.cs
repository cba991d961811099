/*
 * Stateless Unity helpers and extension methods that switch 2D colliders on or off, move a
 * transform on Y, instantiate under a parent, tint renderers and pick components from a set of
 * objects.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class GameObjectUtils
{
    public static void SetCollidersEnabled(GameObject go, bool enabled)
    {
        // Passing true includes inactive children, so colliders under disabled objects are
        // switched as well.
        foreach (Collider2D collider in go.GetComponentsInChildren<Collider2D>(true))
        {
            collider.enabled = enabled;
        }
    }

    public static void SetY(this Transform transform, float y, bool local)
    {
        if (local)
        {
            // A transform's position comes back as a struct copy, so Y is set on a local and the
            // whole vector is written back.
            Vector3 position = transform.localPosition;
            position.y = y;
            transform.localPosition = position;
        }
        else
        {
            Vector3 position = transform.position;
            position.y = y;
            transform.position = position;
        }
    }

    /// <summary>
    /// A null parent leaves the copy at the root.
    /// </summary>
    public static GameObject InstantiateChild(Object original, GameObject parent)
    {
        Object copy = Object.Instantiate(original);
        // Instantiating a component copies its whole object but returns the component, so the
        // GameObject is taken from it.
        GameObject child = copy as GameObject ?? ((Component)copy).gameObject;
        if (parent != null)
        {
            child.transform.parent = parent.transform;
        }
        return child;
    }

    /// <summary>
    /// Tints every renderer under the object: sprites through their colour, others through their material.
    /// </summary>
    public static void SetColor(this GameObject go, Color color)
    {
        foreach (Renderer renderer in go.GetComponentsInChildren<Renderer>(true))
        {
            SpriteRenderer sprite = renderer as SpriteRenderer;
            if (sprite != null)
            {
                sprite.color = color;
            }
            else
            {
                renderer.material.color = color;
            }
        }
    }

    public static IEnumerable<T> ComponentsIn<T>(this IEnumerable<GameObject> objects) where T : Component
    {
        // Objects without a T are dropped; the query is lazy and reruns on each enumeration.
        return objects.Select(go => go.GetComponent<T>()).Where(component => component != null);
    }
}
