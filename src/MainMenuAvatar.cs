/*
 * A menu fairy that swims between points. SwimTo records the origin, the destination and a rate,
 * and Update adds rate times frame time to swimFraction and interpolates the position until the
 * fraction reaches 1. On arrival it hides, goes idle or does neither, and then raises Arrived.
 * Awake stores the starting position as home and hides the object until SwimTo activates it.
 */
using UnityEngine;

public class MainMenuAvatar : MonoBehaviour
{
    public MenuAvatarSelecter Selecter;
    public WinxFairy WhoAmI;
    public AudioSource IdleSound;
    public System.Action Arrived;
    public bool Locked;

    public float Speed = 1.5f;
    private Vector3 homePosition = Vector3.zero;
    private Vector3 originPosition = Vector3.zero;
    private Vector3 destPosition = Vector3.zero;
    private float swimFraction = 0f;
    /// <summary>
    /// Fraction of the path covered per second; 0 means the fairy is not moving, which both Update
    /// and OnTapped check.
    /// </summary>
    private float swimRate = 0f;
    private bool idleOnArrival = false;
    private bool hideOnArrival = false;

    void Awake()
    {
        homePosition = transform.position;
        gameObject.SetActive(false);
    }

    void Update()
    {
        // Holding S sets the Spin animator flag on every frame.
        if (Input.GetKey(KeyCode.S))
        {
            SetBool("Spin", true);
        }
        if (swimRate == 0)
        {
            return;
        }
        // Distance 3 at Speed 1.5 gives a rate of 0.5, so the swim takes two seconds.
        swimFraction += Time.deltaTime * swimRate;
        if (swimFraction >= 1f)
        {
            transform.position = destPosition;
            if (hideOnArrival)
            {
                Hide();
            }
            else if (idleOnArrival)
            {
                Idle();
            }
            // Setting the fraction to exactly 1 makes the interpolation below leave the fairy at
            // the destination.
            swimFraction = 1f;
            swimRate = 0f;
            if (Arrived != null)
            {
                Arrived();
            }
            // Only the hide flag is cleared here; idleOnArrival keeps its value until the next
            // SwimTo.
            hideOnArrival = false;
        }
        transform.position = Vector3.Lerp(originPosition, destPosition, swimFraction);
    }

    public void Idle()
    {
        SetAura();
        SetBool("Idle", true);
        // Going idle turns the fairy to face the main camera.
        transform.LookAt(Camera.main.transform.position);
        if (IdleSound != null && AudioManager.SFXOn)
        {
            IdleSound.Play();
        }
    }

    public void SetBool(string parameter, bool value)
    {
        Animator animator = gameObject.GetComponentInChildren<Animator>();
        if (animator != null)
        {
            animator.SetBool(parameter, value);
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnTapped()
    {
        // Taps are ignored while the fairy is locked, still swimming, or while the named payment
        // chooser exists in the UI.
        if (!Locked && swimRate == 0 && GameObject.Find("UI Root/MainMenuUI/FairyCashPrice/imgChoosePayment") == null)
        {
            Selecter.SelectNext();
        }
    }

    public void SwimTo(Vector3 newPos, bool goIdle = true)
    {
        gameObject.SetActive(true);
        Vector3 lookAt = new Vector3(newPos.x, transform.position.y, newPos.z);
        SetBool("Idle", false);
        idleOnArrival = goIdle;
        if (idleOnArrival)
        {
            // An idle swim cancels a pending hide. SwimHome sets the hide flag before calling this
            // with goIdle false, so the flag survives.
            hideOnArrival = false;
        }
        transform.LookAt(lookAt);
        originPosition = transform.position;
        destPosition = newPos;
        swimFraction = 0f;
        float distance = (newPos - originPosition).magnitude;
        // When the destination equals the current position, the float division gives infinity, so
        // with a non-zero frame time the next Update arrives at once.
        swimRate = Speed / distance;
    }
    
    public void SwimHome()
    {
        hideOnArrival = true;
        SwimTo(homePosition, false);
    }

    public void SetAura()
    {
        bool owned = SavedGameState.FairyIsUnlocked(WhoAmI);
        foreach (ParticleSystem ps in transform.GetComponentsInChildren<ParticleSystem>(true))
        {
            // Searches inactive children too, and only particle systems whose names end in
            // Aura_ParticleClump are shown or hidden according to whether the fairy is owned.
            if (ps.name.EndsWith("Aura_ParticleClump"))
            {
                ps.gameObject.SetActive(owned);
            }
        }
    }

}
