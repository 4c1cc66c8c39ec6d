/*
 * Drives one level attack through a timed cycle: countdown, warning, a single-frame launch,
 * cooldown, then a reset back to countdown until its amount runs out. Update advances whichever
 * phase is current by the frame delta and calls the next transition method when a timer reaches
 * zero. Subclasses plug in through LaunchAttack, UpdateSpecifics and ResetSpecifics.
 * UpdateSpecifics runs after the switch whenever updateSpecifics is set, even in the Deactivated
 * state.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LevelAttackData 
{    
    [Header("Type & Amount")]
    [HideInInspector] public string key;
    public string type = "None";
    public int amount = 1;
    public Targets target;

    [Header("State")]
    public States state;

    [Header("Timing")]

    public float countDown = 120;
    /// <summary>
    /// The source fields hold the configured timers captured in Initialize, and Reset copies them
    /// back.
    /// </summary>
    [ReadOnly][HideInInspector] public float sourceCountDown;
    public float countDownPercentage;
    public float delayUntilLaunch = 5;
    [ReadOnly][HideInInspector] public float sourceDelayUntilLaunch;
    public float delayUntilLaunchPercentage;
    public float coolDown = 5;
    [ReadOnly][HideInInspector] public float sourceCoolDown;
    public float coolDownPercentage;

    /// <summary>
    /// calledManually marks attacks started outside the cycle, and the spawner keeps ticking them
    /// even while it is inactive.
    /// </summary>
    internal bool calledManually = false;
    internal bool updateSpecifics = false;

    [HideInInspector] public float damagePerSecond;

    public enum States
    {
        Deactivated,
        Disabled,
        CountDown,
        Warning,
        Launch,
        CoolDown,
        Reset
    }

    public enum Targets
    {
        None,
        Man,
        Monster
    }

    #region SFX
    /// <summary>
    /// There is one beep per entry. Update removes one each time the whole seconds left equal the
    /// list length, so beeps sound at 3, 2 and 1, and Reset refills the list.
    /// </summary>
    private List<string> countDownSFX = new List<string> { "LevelAttackBeep", "LevelAttackBeep", "LevelAttackBeep" };
    private bool activeSFXPlayed = false;
    private AudioSource alarmSFX;
    #endregion


    public virtual void Initialize()
    {
        sourceCountDown = countDown;
        sourceDelayUntilLaunch = delayUntilLaunch;
        sourceCoolDown = coolDown;
    }

	public virtual void Activate()
    {
        CountDown();
    }

    public virtual void Update(float deltaTime)
    {
        switch(state) 
        {
            case States.Deactivated: 
                break;
            case States.Disabled:
                break;
            case States.CountDown:                
                // Count down to launch
                countDown = Mathf.Max(0, countDown - deltaTime);
                // Example: countDown 120 reduced to 90 gives 1 - 90/120 = 0.25.
                countDownPercentage = Mathf.Max(0, 1f - (countDown / sourceCountDown));

                // SFX
                if((int)countDown == countDownSFX.Count && countDownSFX.Count > 0) 
                {
                    Scripts.audioManager.PlaySFX("Interface/" + countDownSFX[countDownSFX.Count - 1]);
                    countDownSFX.RemoveAt(countDownSFX.Count - 1);
                }
                else if((int)countDown == 0 & !activeSFXPlayed)
                {
                    // Once the beeps are used up, the activation sound plays a single time when
                    // less than a second remains, guarded by activeSFXPlayed until Reset.
                    Scripts.audioManager.PlaySFX("Interface/LevelAttackActivate");
                    activeSFXPlayed = true;
                }

                if(countDown == 0) Warning();
                break;
            case States.Warning:                
                // Count down to when attack comes active
                delayUntilLaunch = Mathf.Max(0, delayUntilLaunch - deltaTime);
                delayUntilLaunchPercentage = Mathf.Max(0, 1f - (delayUntilLaunch / sourceDelayUntilLaunch));

                
                if(delayUntilLaunch == 0) Launch();
                break;
            case States.Launch:
                // Launch lasts a single frame: amount drops, the subclass attack fires, and
                // CoolDown picks the next state at once.
                amount--;
                LaunchAttack();
                
                CoolDown();
                break;
            case States.CoolDown:
                // Count down after attack is launched
                coolDown = Mathf.Max(0, coolDown - deltaTime);
                coolDownPercentage = Mathf.Max(0, 1f - (coolDown / sourceCoolDown));
                if(coolDown == 0) Reset();
                break;
        }        

        if(updateSpecifics) UpdateSpecifics(deltaTime);
    }

    public virtual void Deactivate()
    {
        state = States.Deactivated;
    }

    public virtual void Disabled()
    {
        state = States.Disabled;
    }
    
    public virtual void CountDown()
    {
        state = States.CountDown;
    }
    public virtual void Warning() 
    {           
        alarmSFX = Scripts.audioManager.PlaySFX("Interface/LevelAttackAlarm", 1, -1);

        state = States.Warning;
    }
    public virtual void Launch() 
    {
        // This destroys the AudioSource returned in Warning, ending the alarm at launch.
        if(alarmSFX != null) Object.Destroy(alarmSFX);            

        state = States.Launch;
    }

    public virtual void CoolDown()
    {
        // With amount 1, the launch brings it to 0 and the attack goes straight to Deactivated,
        // skipping cooldown and reset.
        if(amount == 0) 
        {
            state = States.Deactivated;
        }
        else
        {
            state = States.CoolDown;
        }
    }

    public virtual void Reset()
    {
        countDown = sourceCountDown;
        countDownPercentage = 0;

        delayUntilLaunch = sourceDelayUntilLaunch;
        delayUntilLaunchPercentage = 0;

        coolDown = sourceCoolDown;
        coolDownPercentage = 0;

        activeSFXPlayed = false;
        countDownSFX = new List<string> { "LevelAttackBeep", "LevelAttackBeep", "LevelAttackBeep" };

        if(amount == 0) 
        {
            Disabled();
        }
        else
        {
            CountDown();
        }

        ResetSpecifics();
    }

    public virtual void LaunchAttack()
    {}

    public virtual void UpdateSpecifics(float deltaTime)
    {}

    public virtual void ResetSpecifics()
    {}

} // LevelAttackData
