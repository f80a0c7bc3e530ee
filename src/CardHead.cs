/*
 * Sets a sprite to "card" plus the image number of a role or an item, and tells the kind of a card
 * id from the game's tables.
 */
using UnityEngine;
using SimpleFramework;

/// <summary>
/// The head icon of a role or an item.
/// </summary>
public class CardHead
{
    public static void setHead(GameObject head, int id, bool isRole)
    {
        int image = isRole ? new DataRole(id).ImageId : Util.Int(XlsDataBase.getRow("item", id)["image"]);
        head.GetComponent<UISprite>().spriteName = "card" + image;
    }

    public static XlsDataBase.ObjectType getCardType(int id)
    {
        if (XlsDataBase.getRow("role", id) != null)
        {
            return XlsDataBase.ObjectType.E_Role;
        }
        // The role table is checked first, so an id found there is always a role, whatever the
        // item table holds.
        return (XlsDataBase.ObjectType)Util.Int(XlsDataBase.getRow("item", id)["type"]);
    }
}
