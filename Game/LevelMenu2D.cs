using UnityEngine;

/// <summary>
/// The lobby's sliding list of games: moves its content by one item width to the next or previous game.
/// </summary>
public class LevelMenu2D : MonoBehaviour
{
    public static LevelMenu2D I;

    [SerializeField]
    private Transform content;

    [SerializeField]
    private float itemWidth;

    [SerializeField]
    private int itemCount;

    private int currentItem;

    void Awake()
    {
        I = this;
    }

    public void gotoBackItem()
    {
        if (currentItem > 0)
            MoveBy(-1);
    }

    public void gotoNextItem()
    {
        if (currentItem < itemCount - 1)
            MoveBy(1);
    }

    void MoveBy(int items)
    {
        currentItem += items;
        Vector3 position = content.localPosition;
        position.x -= items * itemWidth;
        content.localPosition = position;
    }
}
