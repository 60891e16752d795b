/// <summary>
/// Depots for pooled item panels and dummies, each sized 30 on Start.
/// </summary>
public class DepotItemPanel : UIDepot<NodeItemPanel>
{
    void Start()
    {
        SetCount(30);
    }
}

public class DepotItemPanelDummy : UIDepot<NodeItemPanelDummy>
{
    void Start()
    {
        SetCount(30);
    }
}
