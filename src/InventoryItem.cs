/*
 * An inventory slot that spends one unit of its prop on click and drops the matching supply at the
 * character's position. Using it fills the cooldown mask, Update drains the mask over the prop's
 * useInterval, and clicks are ignored until it is empty.
 */
using UnityEngine;

public class InventoryItem : PropItem
{
    [Header("InventoryItem")]
    public UISprite cdMask;

    protected override void Awake()
    {
        base.Awake();

        UIEventListener.Get(propIcon.gameObject).onClick = didClickItem;
    }
    
    // Update is called once per frame
    protected override void Update ()
    {
        base.Update();

        if(cdMask.fillAmount > 0)
        {
            // The mask drains at 1/useInterval per second, so with an interval of 5 it empties 5
            // seconds after use.
            cdMask.fillAmount -= Time.deltaTime / propInfo.useInterval;
        }
	}

    public override void refresh()
    {
        base.refresh();

        if (propInfo.cnt == 0)
        {
            propIcon.color = Color.gray;
            cntLabel.color = Color.gray;
        }
    }

    public void use()
    {
        // With no stock, a click does nothing and no cooldown starts.
        if(propInfo.cnt == 0)
        {
            return;
        }

        propInfo.cnt--;

        refresh();

        // For a prop id with no case here, the count is still spent and the cooldown still
        // started, but no supply is created.
        switch ((kPropId)propInfo.propId)
        {
            case kPropId.bomb:
                useBomb();
                break;

            case kPropId.torpedo:
                useTorpedo();
                break;

            case kPropId.iceBomb:
                useIceBomb();
                break;

            case kPropId.shield:
                useShield();
                break;

            case kPropId.healPotion:
                useHealPotion();
                break;

            case kPropId.gun:
                useGun();
                break;
        }

        cdMask.fillAmount = 1f;
    }

    void useBomb()
    {
        createSupply(kSupplyId.bomb);
    }

    void useTorpedo()
    {
        createSupply(kSupplyId.torpedo);
    }

    void useIceBomb()
    {
        createSupply(kSupplyId.freeze);
    }

    void useShield()
    {
        createSupply(kSupplyId.shield);
    }

    void useHealPotion()
    {
        createSupply(kSupplyId.heal);
    }

    void useGun()
    {
        createSupply(kSupplyId.gun);
    }

    void createSupply(kSupplyId supplyId)
    {
        var prefab = Resources.Load("Prefab/Supply") as GameObject;

        if (prefab != null)
        {
            var obj = Instantiate(prefab);
            CommonUI.addChild(MainSceneController.current.supplyNode, obj);
            obj.transform.position = MainSceneController.current.character.transform.position;

            var supply = obj.GetComponent<Supply>();
            // The supply's data is the first entry in the user's supply list whose id matches the
            // requested kind.
            var supplyInfo = UserData.current.supplyList.Find((SupplyInfo info) => { return info.supplyId == (int)supplyId; });
            supply.info = supplyInfo;
        }
    }

    void didClickItem(GameObject clickedObj)
    {
        if(cdMask.fillAmount > 0)
        {
            return;
        }
        
        use();
    }
}
