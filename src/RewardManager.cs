/*
 * Runs a weighted reward wheel whose odds and prize ranges are overwritten from remote settings
 * before any spin is allowed. GetRemoteSettings waits for the remote values or a timeout, copies
 * them into the matching entries, sorts the list by probability and sets listSorted, which
 * SpinRewardWheel checks first. A spin picks a Reward by weight, draws a quantity from its curve
 * and range, shows it, and stores both in tempReward and tempPrize for Redeem, which hands the
 * prize to ShopManager. A "reRollRoulette" event triggers one extra spin and hides the second-spin
 * button.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class RewardManager : MonoBehaviour
{
    [Space]    
    public Text rewardQuantityText;
    public Text rewardTypeText;
    public Animator rewardAnimator;
    public Animator[] explosionAnimators;
    public Button secondRewardButton;
    /// <summary>
    /// Each entry's probability is a relative weight: ChooseReward scales by the sum of all
    /// weights, so they need not add up to 100.
    /// </summary>
    public List<Reward> rewardProbabilities = new List<Reward>();

    /// <summary>
    /// Result of the latest spin, kept so Redeem grants exactly what was shown; both are
    /// overwritten on each spin.
    /// </summary>
    private Reward tempReward;
    private int tempPrize;
    /// <summary>
    /// Stays false until GetRemoteSettings has finished, so spins cannot use the inspector values
    /// or an unsorted list.
    /// </summary>
    private bool listSorted;

    private void Awake()
    {
        // A raised "reRollRoulette" event becomes a second spin through SpinRewardWheelAgain.
        EventManager.StartListening("reRollRoulette", SpinRewardWheelAgain);
    }

    /// <summary>
    /// Launches the remote-settings coroutine and then waits until the count of ready remote
    /// parameters reaches the count to sync; GetRemoteSettings adds this component's share to that
    /// count.
    /// </summary>
    private IEnumerator Start()
    {
        StartCoroutine(GetRemoteSettings(Time.time));

        yield return new WaitUntil(delegate ()
        {
            return (RemoteSettingsManager.Instance.NumberOfRemoteParametersReady == RemoteSettingsManager.Instance.numberOfRemoteParametersToSync);
        });
    }

    //Auto-Edit The Reward's name accordingly to its type
    void OnValidate()
    {
        foreach (Reward reward in rewardProbabilities)
        {
            reward.name = reward.type.ToString();
        }
    }

    public void SpinRewardWheel()
    {
        if (!listSorted)
            return;

        // Each normal spin shows the button that offers one more spin.
        secondRewardButton.gameObject.SetActive(true);

        Reward reward = ChooseReward();
        tempReward = reward;
        RewardPlayer(reward);
    }

    public void SpinRewardWheelAgain()
    {
        SpinRewardWheel();
        // Runs after the spin because SpinRewardWheel turns the button on; hiding it afterwards
        // allows one re-roll per shown button.
        secondRewardButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Grants tempPrize of tempReward's type, so it relies on a spin having set both.
    /// </summary>
    public void Redeem()
    {
        switch (tempReward.type)
        {
            case ItemTypes.CREDIT:
                ShopManager.instance.AddCredits(tempPrize);
                Debug.Log("You have been awarded with " + tempPrize + " Credits");
                break;

            case ItemTypes.LIFE:
                ShopManager.instance.AddLives(tempPrize);
                Debug.Log("You have been awarded with " + tempPrize + " Lives");
                break;

            case ItemTypes.REVIVE:
                ShopManager.instance.AddRevive(tempPrize);
                Debug.Log("You have been awarded with " + tempPrize + " Revive Abilities");
                break;

            case ItemTypes.TIME:
                ShopManager.instance.AddInfiniteTime(tempPrize);
                Debug.Log("You have been awarded with " + tempPrize + " Infinite Time Powerups");
                break;

            case ItemTypes.IMMORTALITY:
                ShopManager.instance.AddImmortality(tempPrize);
                Debug.Log("You have been awarded with " + tempPrize + " Immortality Powerups");
                break;

            default:
                Debug.Log("No reward has been assigned");
                break;
        }
    }

    /// <summary>
    /// Roulette selection over the sorted list: a point in 0 to total is walked down the entries,
    /// subtracting each weight until one covers it. Example with weights 10, 30, 60: total 100,
    /// Random.value 0.35 gives 35; 35 &gt; 10 leaves 25, and 25 &lt;= 30 picks the second entry.
    /// </summary>
    Reward ChooseReward()
    {
        float total = 0;

        foreach (Reward element in rewardProbabilities)
        {
            total += element.probability;
        }

        float randomPoint = UnityEngine.Random.value * total;

        for (int i = 0; i < rewardProbabilities.Count; i++)
        {
            if (randomPoint <= rewardProbabilities[i].probability)
            {
                Debug.Log("The reward gained is of type " + rewardProbabilities[i].type);
                return rewardProbabilities[i];
            }
            else
            {
                randomPoint -= rewardProbabilities[i].probability;
            }
        }

        // Reached when the walk ends with randomPoint still above the last weight, as float
        // rounding can leave; the last entry, the most probable once sorted, is used.
        return rewardProbabilities[rewardProbabilities.Count - 1];
    }

    /// <summary>
    /// The quantity is stored in tempPrize before it is shown, so Redeem grants the displayed
    /// value.
    /// </summary>
    void RewardPlayer(Reward reward)
    {
        float randomWeight = CurveWeightedRandom(reward.probCurve);
        int rewardValue = RewardDefinition(reward, randomWeight);
        tempPrize = rewardValue;
        RewardAnimation(reward, rewardValue);
    }

    /// <summary>
    /// Random.value is uniform in 0 to 1; the curve reshapes it, so where the curve is flat many
    /// inputs map to similar outputs and those quantities come up more often.
    /// </summary>
    float CurveWeightedRandom(AnimationCurve curve)
    {
        return curve.Evaluate(Random.value);
    }

    int RewardDefinition(Reward reward, float weight)
    {
        // Linear map of the weight onto the reward's range, rounded to an int; nothing clamps, so
        // a curve output outside 0 to 1 gives a quantity outside min to max. Example: min 10, max
        // 50, weight 0.3 gives 40 * 0.3 + 10 = 22.
        int rewardValue = Mathf.RoundToInt(((reward.maxRewardValue - reward.minRewardValue) * weight) + reward.minRewardValue);
        if (reward.toBeRounded)
        {
            // With rounding on, the 22 above becomes 20.
            rewardValue = RoundToNearestMultiple(rewardValue, 5);
        }

        return rewardValue;
    }

    int RoundToNearestMultiple(int numberToRound, int multipleOf)
    {
        // 22 / 5 = 4.4 rounds to 4, giving 20. Dividing an int by 5 never leaves exactly .5, so
        // Mathf.RoundToInt's tie rule never comes into play here.
        int roundNumber = Mathf.RoundToInt((float)numberToRound / multipleOf);
        return roundNumber * multipleOf;
    }

    void RewardAnimation(Reward reward, int rewardValue)
    {
        // The reward panel is activated before its animator trigger is set.
        rewardAnimator.gameObject.SetActive(true);
        // Each type sets the quantity text, a color from ColorManager, an animator trigger and a
        // localized title; any other type shows "error" and leaves the color and animator as they
        // were.
        switch (reward.type)
        {
            case ItemTypes.CREDIT:
                rewardQuantityText.text = rewardValue.ToString();
                rewardQuantityText.color = ColorManager.Instance.GetColor("lock3");
                rewardAnimator.SetTrigger("credits");
                rewardTypeText.text = LocalizationManager.Instance.GetLocalizedValue("asteriskShopTitle");
                break;

            case ItemTypes.IMMORTALITY:
                rewardQuantityText.text = rewardValue.ToString();
                rewardQuantityText.color = ColorManager.Instance.GetColor("lock3");
                rewardAnimator.SetTrigger("immortality");
                rewardTypeText.text = LocalizationManager.Instance.GetLocalizedValue("immortalityTitle");
                break;

            case ItemTypes.TIME:
                rewardQuantityText.text = rewardValue.ToString();
                rewardQuantityText.color = ColorManager.Instance.GetColor("lock1");
                rewardAnimator.SetTrigger("infinity");
                rewardTypeText.text = LocalizationManager.Instance.GetLocalizedValue("infiniteTimeTitle");
                break;

            case ItemTypes.LIFE:
                rewardQuantityText.text = rewardValue.ToString();
                rewardQuantityText.color = ColorManager.Instance.GetColor("lock0");
                rewardAnimator.SetTrigger("reloads");
                rewardTypeText.text = LocalizationManager.Instance.GetLocalizedValue("lifeTitle");
                break;

            case ItemTypes.REVIVE:
                rewardQuantityText.text = rewardValue.ToString();
                rewardQuantityText.color = ColorManager.Instance.GetColor("lock2");
                rewardAnimator.SetTrigger("revive");
                rewardTypeText.text = LocalizationManager.Instance.GetLocalizedValue("resurrectionTitle");
                break;

            default:
                rewardQuantityText.text = "error";
                rewardTypeText.text = "error";
                break;
        }

        // Every explosion animator fires whatever the type, including the default case.
        foreach (var animator in explosionAnimators)
        {
            animator.SetTrigger("Start");
        }
    }

    /// <summary>
    /// Polls once per frame until RemoteSettingsManager is ready or Timeout seconds have passed
    /// since startTime; on timeout it still copies whatever values the manager holds.
    /// </summary>
    private IEnumerator GetRemoteSettings(float startTime)
    {
        while (!(RemoteSettingsManager.Instance.Ready) && (Time.time - startTime < RemoteSettingsManager.Instance.Timeout))
        {
            yield return null;
        }

        // Assignments go through the index in list order; entries of other types keep their
        // values but still advance it.
        int index = 0;    //it's used to make sure that the change of values is done in the correct order, since there will be a reordering

        foreach (var reward in rewardProbabilities)
        {
            // Only CREDIT, IMMORTALITY, TIME and REVIVE have remote values; LIFE entries keep
            // their inspector probability and range.
            switch (reward.type)
            {
                case ItemTypes.CREDIT:
                    rewardProbabilities[index].probability = RemoteSettingsManager.Instance.Remote_rewardCreditsProbability;
                    rewardProbabilities[index].minRewardValue = RemoteSettingsManager.Instance.Remote_rewardCreditsMinReward;
                    rewardProbabilities[index].maxRewardValue = RemoteSettingsManager.Instance.Remote_rewardCreditsMaxReward;
                    index++;
                    break;

                case ItemTypes.IMMORTALITY:
                    rewardProbabilities[index].probability = RemoteSettingsManager.Instance.Remote_rewardImmortalityProbability;
                    rewardProbabilities[index].minRewardValue = RemoteSettingsManager.Instance.Remote_rewardImmortalityMinReward;
                    rewardProbabilities[index].maxRewardValue = RemoteSettingsManager.Instance.Remote_rewardImmortalityMaxReward;
                    index++;
                    break;

                case ItemTypes.TIME:
                    rewardProbabilities[index].probability = RemoteSettingsManager.Instance.Remote_rewardInfTimeProbability;
                    rewardProbabilities[index].minRewardValue = RemoteSettingsManager.Instance.Remote_rewardInfTimeMinReward;
                    rewardProbabilities[index].maxRewardValue = RemoteSettingsManager.Instance.Remote_rewardInfTimeMaxReward;
                    index++;
                    break;

                case ItemTypes.REVIVE:
                    rewardProbabilities[index].probability = RemoteSettingsManager.Instance.Remote_rewardResurrectionProbability;
                    rewardProbabilities[index].minRewardValue = RemoteSettingsManager.Instance.Remote_rewardResurrectionMinReward;
                    rewardProbabilities[index].maxRewardValue = RemoteSettingsManager.Instance.Remote_rewardResurrectionMaxReward;
                    index++;
                    break;

                default:
                    index++;
                    break;
            }
        }

        //the reordering is done in an ascending way based on probability.
        //This is:
        //first the less probable rewards are assigned. 
        //Then the more probable. This makes sure that the extraction will be consistent
        rewardProbabilities = rewardProbabilities.OrderBy(o => o.probability).ToList<Reward>();
        // After the ascending sort, ChooseReward's walk visits the least probable rewards first.
        listSorted = true;
        // Three parameters, probability, minimum and maximum, are counted for every entry,
        // including those left unchanged; Start waits for this count.
        RemoteSettingsManager.Instance.NumberOfRemoteParametersReady += rewardProbabilities.Count * 3;
    }
}

/// <summary>
/// One slot of the wheel: its type, relative weight, quantity range and the curve that shapes where
/// in that range a prize lands.
/// </summary>
[System.Serializable]
public class Reward
{
    [HideInInspector]
    public string name; //FOR EDITOR PURPOSES

    [Tooltip("The type of Reward")]
    public ItemTypes type;

    [Tooltip("Shall the reward be rounded to the closest multiple of 5? Suggested for bigger reward quantities")]
    public bool toBeRounded;

    /// <summary>
    /// Used as a weight against the sum of all entries, so the real chance is probability divided
    /// by that sum, a percentage only when the weights total 100.
    /// </summary>
    [Tooltip("The Probability in % to be rewarded with this reward")]
    public float probability;

    /// <summary>
    /// Quantity given for a curve output of 0; maxRewardValue is reached at an output of 1.
    /// </summary>
    [Tooltip("The minimum value the player can win if he catches this reward")]
    public int minRewardValue;

    [Tooltip("The maximum value the player can win if he catches this reward")]
    public int maxRewardValue;

    /// <summary>
    /// Sampled at a uniform point in 0 to 1; its output is taken as the fraction of the way from
    /// minRewardValue to maxRewardValue.
    /// </summary>
    [Tooltip("The curve representing the inverse cumulative probability of the reward. Shallow parts of the curve have a greater chance of being picked, while steeper parts have a lower chance")]
    public AnimationCurve probCurve;
}
