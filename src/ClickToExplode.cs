/*
 * Makes a menu object explode after three quick clicks. Each click restarts a 0.3-second window,
 * and letting that window lapse resets the count. An explosion spawns gibs, and when exactly two
 * ClickToExplode objects remain under the menu prefab, it unlocks everything and refreshes the
 * menu.
 */
using UnityEngine;

public class ClickToExplode : MonoBehaviour
{
  private int sourceAmountOfClicks;
  private float sourceTimePerClick;
  private int amountOfClicks = 3;
  private float timePerClick = 0.3f;
  private bool check;
  private BoxCollider boxCollider;

  private void Awake()
  {
    // Saves the starting values so Update and OnMouseDown can restore them.
    sourceAmountOfClicks = amountOfClicks;
    sourceTimePerClick = timePerClick;

    // OnMouseDown needs a collider to receive clicks, so one is added here, offset forward to
    // cover the object.
    boxCollider = gameObject.AddComponent<BoxCollider>();
    boxCollider.size = new Vector3(1.5f, 1.0f, 1.5f);
    boxCollider.center = new Vector3(0.0f, 0.0f, 0.75f);
  }

  private void Update()
  {
    if (check)
    {
      timePerClick -= Time.deltaTime;
      // The window lapsed without enough clicks, so the count starts over.
      if (timePerClick <= 0.0f)
      {
        timePerClick = sourceTimePerClick;
        amountOfClicks = sourceAmountOfClicks;
        check = false;
      }
    }

  }

  private void OnMouseDown()
  {
    check = true;
    amountOfClicks -= 1;
    timePerClick = sourceTimePerClick;
    Scripts.audioManager.PlaySFX("Misc/ManHit" + UnityEngine.Random.Range(1, 4));
    // Reached on the third click, because each click comes within 0.3 s of the previous one.
    if (amountOfClicks == 0)
    {
      ExplodeCivilian();
    }
  }

  private void ExplodeCivilian()
  {
    EffectManager.Initialize();
    boxCollider.enabled = false;

    // Integer Range with an exclusive upper bound, so this spawns 3 to 5 gibs.
    int gibAmount = Random.Range(3, 6);
    for (int i = 0; i < gibAmount; ++i)
    {
      AddGib(transform.position + Vector3.up, 3.0f, 1f);
    }
    
    GameObject go = GameObject.Find("MenuMisc_Prefab(Clone)");
    ClickToExplode[] ctes = go.GetComponentsInChildren<ClickToExplode>();
    // Destroy only takes effect at the end of the frame, so this object is still counted here. The
    // check holds when it and one other remain.
    if (ctes.Length == 2)
    {
      Scripts.interfaceScript.ShowCustomDialog(true, "UNLOCKED EVERYTHING!", "SAVING HAS BEEN DISABLED", "Orange");
      GameData.skipToManGame = GameData.skipToMonsterGame = false;
      // Turning the panel off and on runs its disable and enable handlers again.
      Scripts.interfaceScript.menuPanel.SetActive(false);
      Scripts.interfaceScript.menuPanel.SetActive(true);
      
      Scripts.cheatManager.UnlocksForStreamers();
    }

    Scripts.audioManager.PlaySFX("Misc/CivilianDeath" + UnityEngine.Random.Range(1, 4));
    Destroy(gameObject);
  }

  public GameObject AddGib(Vector3 aPosition, float anUpMultiplier, float aForceMultiplier)
  {
    GameObject gib = Loader.LoadGameObject("Effects/Misc/Gib_Prefab");

    gib.transform.position = aPosition;
    gib.transform.localScale = Vector3.one * 0.3f;

    // The random direction is biased upward by anUpMultiplier, then normalized. With 3, most of
    // the launch points upward.
    Vector3 direction = UnityEngine.Random.onUnitSphere.AbsY();
    direction += Vector3.up * anUpMultiplier;
    direction.Normalize();
    Rigidbody rigidBody = gib.GetComponent<Rigidbody>();
    // Integer Range gives 300 to 1899, then scaled by aForceMultiplier.
    Vector3 force = direction * UnityEngine.Random.Range(300, 1900) * aForceMultiplier;
    // A 1-in-45 chance, or blood rain mode, makes the launch 2.5 times stronger.
    if (UnityEngine.Random.Range(0, 45) == 0 || CivilianManager.bloodRain)
    {
      force *= 2.5f;
    }
    rigidBody.AddForce(force);

    gib.AddComponent<DestroyEffect>();
    GameObject effect = Loader.LoadGameObject("Effects/Misc/GibTrail_PS");
    effect.AddComponent<ParticlesHoldEmission>();
    effect.transform.ResetToParent(gib);
    return gib;
  }
}
