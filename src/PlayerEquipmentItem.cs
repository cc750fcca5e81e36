using UnityEngine;

/// <summary>
/// 单个装备
/// </summary>
public class PlayerEquipmentItem : MonoBehaviour
{
    /// <summary>
    /// Holds only view references and the id; this component has no logic of its own, so whatever
    /// fills the labels and sprites keeps them in step with equipmentId.
    /// </summary>
    public UILabel nameLabel;
    public UILabel attributeLabel;
    public UISprite itemLevel;
    public UISprite itemImg;

    // data
    public int equipmentId= 0;

    // Use this for initialization
    void Start ()
    {
        
    }
    
    // Update is called once per frame
    void Update ()
    {
		
	}
}
