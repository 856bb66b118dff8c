using UnityEngine;

/// <summary>
/// The store this build is for. "Amazon" and "NOOK" open every world and show the more-games
/// button; the default store sells the second world through the billing service.
/// </summary>
public class PreloaderScript : MonoBehaviour
{
	public static string SelectedStore = "GooglePlay";
}
