using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the player's coins; refresh() updates every live one.
/// </summary>
public class MoneyNode : MonoBehaviour
{
    private static List<MoneyNode> nodes = new List<MoneyNode>();
    public UILabel coinLabel;

    protected void Awake()
    {
        nodes.Add(this);
        show();
    }

    protected void OnDestroy()
    {
        nodes.Remove(this);
    }

    public static void refresh()
    {
        nodes.ForEach(n => n.show());
    }

    void show()
    {
        coinLabel.text = UserData.current.coin.ToString();
    }
}
