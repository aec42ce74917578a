// Stand-in for the bl_MiniMap minimap package (not the package itself): the map's target and
// whether an item's icon shows. Nothing is drawn.
using UnityEngine;

public class bl_MiniMap : MonoBehaviour
{
    public GameObject m_Target;
}

public class bl_MiniMapItem : MonoBehaviour
{
    public bool isIconShown = true;

    public void ShowItem()
    {
        isIconShown = true;
    }

    public void HideItem()
    {
        isIconShown = false;
    }
}
