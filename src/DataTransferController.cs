using UnityEngine;

/// <summary>
/// Hands the target screen and the selected content id from one view to the next.
/// </summary>
public class DataTransferController : MonoBehaviour
{
    public static DataTransferController Instance { get; private set; }

    public MenuSwitcher.Screen nextView;

    public int contentID = -1;

    void Awake()
    {
        Instance = this;
    }

    public void setNextView(MenuSwitcher.Screen screen)
    {
        nextView = screen;
    }

    public void setContentIDIndex(int id)
    {
        contentID = id;
    }
}
