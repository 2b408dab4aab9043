/*
 * Joins the room named by RoomName through PhotonNetwork when Join is called.
 */
using UnityEngine;

public class RoomJoiner : MonoBehaviour
{
    public string RoomName { get; set; }

    public void Join()
    {
        PhotonNetwork.JoinRoom(RoomName);
    }
}
