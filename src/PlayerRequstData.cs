/*
 * Carries one server reply: player data result, response text and description.
 */
using UnityEngine;
public class PlayerRequstData
{
    public PlayerServerData result;

    public string response;

    public string desc;

}
