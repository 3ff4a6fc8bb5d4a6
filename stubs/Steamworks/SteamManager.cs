// Stand-in for Steamworks.NET's SteamManager: a component that BunnySteamManager switches off.
// No Steam client is reached.
using UnityEngine;

public class SteamManager : MonoBehaviour
{
}
