/*
 * Holds multiplayer connection settings: host, port, credentials, zone and room, as overwritable
 * public fields.
 */
using UnityEngine;

public class UserData
{
    private Main main;

    public string userHost = "203.0.113.10";
    public int userPort = 9933;
    public string userName = "PlayerOne";
    public string userPass = "PASSWORD_PLACEHOLDER";
    public string userZone = "Multiplayer";
    public string userRoom = "room1";
}
