using UnityEngine;

/// <summary>
/// Opens the privacy policy's address.
/// </summary>
public class PrivacyPolicyButton : MonoBehaviour
{
    [Header("Privacy Policy")]
    public string privacyUrl = "https://example.com/privacy";

    public void PolicyPrivacy()
    {
        Application.OpenURL(privacyUrl);
    }
}
