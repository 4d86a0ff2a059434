/*
 * Runs the car shop. Cars are browsed by index while lastSelected marks the car being driven, and
 * each car's state is saved in PlayerPrefs under its name as "selected", "purchased" or "not
 * purchased". Start loads that state and hooks into the UIController shop delegates, cash updates
 * and game over. Browsing, buying, daily reward cars, in-app unlocks and a game-over best-deal
 * offer all change these flags, save them and switch which car object is active. The [Button]
 * methods are editor tools that rebuild the vehicle hierarchy.
 */
using System;
using System.Collections.Generic;
using EasyButtons;
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.UI;

public class vehicleSelection : MonoBehaviour
{
    public static vehicleSelection instance;

    /// <summary>
    /// index is the car on display while browsing; closing the shop and SetLastSelectedVehicle set
    /// it back to lastSelected.
    /// </summary>
    public int lastSelected;
    public int index;
    public List<vehicle> vehicles;

    [Header("UI Area")]
    public Text vehicleText;
    public Button buyButton, selectButton;

    [Header("Cash Area")]
    public int totalCash;
    public Text cashText;
    public string cashString = "cash";
    [Space(10)]
    public Transform wheelsParent;
    public List<string> wheelNames;

    [Header("Find Best Vehicle For The Price")]
    public Button bestBuyButton;
    public Text infoText, priceNeededText;
    /// <summary>
    /// Holds the price of the best-deal offer, or the shortfall when nothing is affordable; see
    /// findBestDeal.
    /// </summary>
    public int priceNeeded;


    [Serializable]
    public class vehicle
    {
        public string name;

        /// <summary>
        /// findBestDeal offers only paid cars.
        /// </summary>
        public enum type { free, paid };
        public type purchaseType;

        public int price;

        [Space(10)]
        public Transform vehicleObject;

        [Space(10)]
        public bool purchased;

        public bool selected;

        [Space(10)]
        public List<GameObject> wheels;
    }

    private void Awake()
    {
        instance = this;
        AdsPlugin.Instance.requestBannerAd();
    }
    private void OnEnable()
    {
        // Reads UIController.instance, so UIController's Awake must already have run.
        InAppResults.OnUnlockAllCarsSuccess += UnlockAllCars;
        UIController.instance.OnDailyRewardOpen += DailyRewardCarOpen;
        UIController.instance.OnDailyRewardClose += DailyRewardCarClose;
    }

    private void OnDisable()
    {
        InAppResults.OnUnlockAllCarsSuccess -= UnlockAllCars;
        UIController.instance.OnDailyRewardOpen -= DailyRewardCarOpen;
        UIController.instance.OnDailyRewardClose -= DailyRewardCarClose;
    }

    // Start is called before the first frame update
    void Start()
    {
        gameManager.instance.OnGameOver += findBestDeal;

        // Keeps the local cash copy in step with cashManager.
        cashManager.instance.OnCashUpdated += () =>
        {
            totalCash = cashManager.instance.totalCash;
        };

        // Opening hides the banner and shows the selected car. Closing hides both the browsed and
        // the selected car and resets index, so browsing changes the car in use only if
        // selectVehicle ran.
        UIController.instance.OnShopOpened += () =>
        {

            AdsPlugin.Instance.hideBannerAd();
            vehicles[lastSelected].vehicleObject.gameObject.SetActive(true);
        };
        UIController.instance.OnShopClosed += () =>
        {
            AdsPlugin.Instance.showBannerAd();
            vehicles[index].vehicleObject.gameObject.SetActive(false);
            vehicles[lastSelected].vehicleObject.gameObject.SetActive(false);
            index = lastSelected;
        };
        loadVehicles();
    }
    [Button]
    public void createPivots()
    {
        // Editor button: wraps each car in a new empty pivot named after it and points
        // vehicleObject at the pivot. Each run adds one more level.
        for (int i = 0; i < vehicles.Count; i++)
        {
            GameObject pivot = new GameObject();
            pivot.transform.SetParent(transform, false);
            pivot.name = vehicles[i].name;
            vehicles[i].vehicleObject.parent = pivot.transform;
            vehicles[i].vehicleObject = pivot.transform;
        }
    }
    [Button]
    public void loadVehicles()
    {

        for (int i = 0; i < vehicles.Count; i++)
        {
            // A saved "not purchased" matches neither branch, so purchased keeps its inspector
            // value.
            if (PlayerPrefs.HasKey(vehicles[i].name))
            {
                if (PlayerPrefs.GetString(vehicles[i].name) == "purchased")
                {
                    vehicles[i].purchased = true;
                    vehicleText.text = vehicles[i].name + " - Purchased";
                }
                else if (PlayerPrefs.GetString(vehicles[i].name) == "selected")
                {
                    vehicles[i].purchased = true;
                    vehicles[i].selected = true;
                    lastSelected = i;
                    vehicleText.text = vehicles[i].name + " - Selected";
                    buyButton.gameObject.SetActive(false);
                    selectButton.gameObject.SetActive(true);

                }
            }
            else
            {
                // On first launch, car 0 becomes the owned, selected default, and every other car
                // is saved as "not purchased" and hidden. The buy/select buttons end up matching
                // the last car written, so with three new cars the buy button is left showing.
                if (i == 0)
                {
                    PlayerPrefs.SetString(vehicles[i].name, "selected");
                    PlayerPrefs.Save();
                    buyButton.gameObject.SetActive(false);
                    selectButton.gameObject.SetActive(true);
                    lastSelected = i;
                    vehicles[i].purchased = true;
                    vehicles[i].selected = true;
                }
                else
                {
                    PlayerPrefs.SetString(vehicles[i].name, "not purchased");
                    PlayerPrefs.Save();
                    vehicles[i].vehicleObject.gameObject.SetActive(false);
                    buyButton.gameObject.SetActive(true);
                    selectButton.gameObject.SetActive(false);
                }
            }
        }
        // The display starts on the selected car.
        index = lastSelected;

    }

    [Button]
    public void seperateWheels()
    {
        try
        {
            for (int i = 0; i < vehicles.Count; i++)
            {
                // Editor button. Any child whose name contains a wheel name moves under the
                // vehicle's holder. Reparenting shifts later children down, so the same index is
                // checked again.
                GameObject wheels = new GameObject();
                wheels.transform.SetParent(wheelsParent, false);
                wheels.name = vehicles[i].name + " Wheels";
                for (int j = 0; j < vehicles[i].vehicleObject.childCount; j++)
                {
                    for (int k = 0; k < wheelNames.Count; k++)
                    {
                        Transform temp = vehicles[i].vehicleObject.GetChild(j);

                        if (temp.name.Contains(wheelNames[k]))
                        {
                            vehicles[i].wheels.Add(vehicles[i].vehicleObject.GetChild(j).gameObject);
                            vehicles[i].vehicleObject.GetChild(j).SetParent(wheels.transform);
                            j--;
                            break;
                        }
                    }
                }
            }
        }
        catch (Exception exc)
        {
            print(exc);
        }
    }

    [Button]
    public void renameVehicles()
    {
        for (int i = 0; i < vehicles.Count; i++)
        {
            vehicles[i].vehicleObject.name = vehicles[i].name;
        }
    }

    public void nextVehicle()
    {
        vehicles[index].vehicleObject.gameObject.SetActive(false);
        // Wraps around: with 5 cars, index 4 goes to 0.
        if (index + 1 < vehicles.Count)
        {
            index += 1;
        }
        else
        {
            index = 0;
        }
        updateVehicles();
    }

    public void previousVehicle()
    {
        vehicles[index].vehicleObject.gameObject.SetActive(false);
        // Wraps around: index 0 goes to Count - 1.
        if (index - 1 >= 0)
        {
            index -= 1;
        }
        else
        {
            index = vehicles.Count - 1;
        }
        updateVehicles();
    }

    /// <summary>
    /// Picks the first unpurchased car and stores its index. It returns false when every car is
    /// purchased.
    /// </summary>
    public bool DailyRewardCarOpen()
    {
        if (!PlayerPrefs.HasKey("RewardedCarIndex"))
        {
            PlayerPrefs.SetInt("RewardedCarIndex", 0);
        }
        // The stored value is only a fallback; the loop replaces it with the first unpurchased
        // car.
        int rewardedIndex = PlayerPrefs.GetInt("RewardedCarIndex");

        for (int i = 0; i < vehicles.Count; i++)
        {
            if (!vehicles[i].purchased)
            {
                rewardedIndex = i;
                break;
            }
            if (i >= vehicles.Count - 1)
            {
                return false;
            }
        }
           
        // DailyRewardCarClose and CliamVehicleReward read this stored index back.
        vehicles[rewardedIndex].vehicleObject.gameObject.SetActive(true);
        PlayerPrefs.SetInt("RewardedCarIndex", rewardedIndex);
        return true;
    }
    public bool DailyRewardCarClose()
    {
        // Always returns false, and fadeDailyReward ignores the value.
        vehicles[PlayerPrefs.GetInt("RewardedCarIndex")].vehicleObject.gameObject.SetActive(false);
        return false;
    }

    public void CliamVehicleReward()
    {
        // Grants the car that DailyRewardCarOpen last stored; the selected car does not change.
        int rewardedIndex = PlayerPrefs.GetInt("RewardedCarIndex");
        vehicles[rewardedIndex].purchased = true;
        PlayerPrefs.SetString(vehicles[rewardedIndex].name, "purchased");
        // The timestamp uses the device culture's default DateTime format.
        PlayerPrefs.SetString("LastDateTime", DateTime.Now.ToString());
        // Closing through UIController raises OnDailyRewardClose, which hides the reward car
        // again.
        UIController.instance.fadeDailyReward(false);
        PlayerPrefs.Save();
    }
    public void updateVehicles()
    {
        // The new car is shown before its state is checked; the caller has already hidden the
        // previous one.
        vehicles[index].vehicleObject.gameObject.SetActive(true);

        if (vehicles[index].purchased == true && vehicles[index].selected == false)
        {
            vehicleText.text = vehicles[index].name + " - Purchased";
            buyButton.gameObject.SetActive(false);
            selectButton.gameObject.SetActive(true);
        }
        else if (vehicles[index].selected == true)
        {
            vehicleText.text = vehicles[index].name + " - Selected";
            buyButton.gameObject.SetActive(false);
            selectButton.gameObject.SetActive(true);
        }
        else
        {
            vehicleText.text = vehicles[index].name + " - " + vehicles[index].price.ToString();
            buyButton.gameObject.SetActive(true);
            selectButton.gameObject.SetActive(false);
        }
        // Browsing onto an owned car makes it the selected car at once; selectVehicle leaves
        // unowned cars alone.
        selectVehicle();
    }

    public void UnlockAllCars()
    {
        for (int i = 0; i < vehicles.Count; i++)
        {
            vehicles[i].purchased = true;
            // The selected car keeps "selected" so the next loadVehicles still knows which car is
            // driven.
            PlayerPrefs.SetString(vehicles[i].name, vehicles[i].selected ? "selected" : "purchased");
            PlayerPrefs.Save();
        }

        buyButton.gameObject.SetActive(false);
        selectButton.gameObject.SetActive(true);
    }
    public void buyVehicle()
    {
        if (vehicles[index].purchased == true)
        {
            print("Vehicle is already purchased.");
        }
        else
        {

            totalCash = cashManager.instance.totalCash;

            // Both checks must pass: cash above zero and at least the price. With 500 coins and a
            // price of 300, 200 coins are left; with 200 coins only a message is printed. A car
            // priced 0 is refused when cash is 0.
            if (totalCash > 0)
            {
                if (totalCash - vehicles[index].price >= 0)
                {
                    cashManager.instance.decrementCash(vehicles[index].price);
                    totalCash = cashManager.instance.totalCash;

                    vehicles[index].purchased = true;
                    PlayerPrefs.SetString(vehicles[index].name, "purchased");
                    PlayerPrefs.Save();
                    buyButton.gameObject.SetActive(false);
                    selectButton.gameObject.SetActive(true);
                    DailyReward.instance.blowConfetti();
                    // A bought car is selected at once.
                    selectVehicle();
                }
                else
                {
                    print("Not Enough Cash.");
                }
            }
            else
            {
                print("Not Enough Cash.");
            }

        }
    }
    public void selectVehicle()
    {
        if (vehicles[index].purchased == false)
        {
            print("Vehicle is not yet purchasesd.");
        }
        else
        {
            // The old selection is demoted first so that, when index equals lastSelected, the
            // second write leaves the same car "selected".
            PlayerPrefs.SetString(vehicles[lastSelected].name, "purchased");
            vehicles[lastSelected].selected = false;
            vehicles[index].selected = true;
            vehicleText.text = vehicles[index].name + " - Selected";
            PlayerPrefs.SetString(vehicles[index].name, "selected");
            PlayerPrefs.Save();
            lastSelected = index;
        }
    }
    public void SetLastSelectedVehicle()
    {
        // Puts the display back on the driven car; updateVehicles already calls selectVehicle.
        if (index != lastSelected)
        {
            vehicles[index].vehicleObject.gameObject.SetActive(false);
            index = lastSelected;
            vehicles[lastSelected].vehicleObject.gameObject.SetActive(true);
            updateVehicles();
            selectVehicle();
        }
    }
    public void BuyAllCarsIAP()
    {
        IAPPlugin.instance.BuyProductID("com.ralmedex_unlock_all_cars");
        GameAnalytics.NewDesignEvent("UI_Navigation:Main_Menu_Screen:Unlock_all_cars", 0);
    }
    public void UnlockAllVehicles()
    {
        // Unlike UnlockAllCars, this leaves the selected car's saved state as it is and also
        // disables UIController's unlock button.
        for (int i = 0; i < vehicles.Count; i++)
        {
            if (!vehicles[i].purchased)
            {
                vehicles[i].purchased = true;
                PlayerPrefs.SetString(vehicles[i].name, "purchased");
            }
        }
        UIController.instance.allVehiclesUnlocked();
        PlayerPrefs.Save();
    }

    void findBestDeal()
    {
        totalCash = cashManager.instance.totalCash;
        // Clears the previous game over's handler so a click buys only the current offer.
        bestBuyButton.onClick.RemoveAllListeners();
        // Walks from the last car down to index 1, so car 0 is never offered. The first
        // unpurchased paid car the player can afford becomes the offer and ends the loop. Each
        // unaffordable car overwrites the shortfall text, so the last one checked wins. For
        // example, with 100 coins, car 3 at 500 and car 2 at 150, the text reads "Need 400" and
        // then "Need 50".
        for (int i = vehicles.Count - 1; i > 0; i--)
        {
            if (!vehicles[i].purchased && vehicles[i].purchaseType == vehicle.type.paid)
            {
                if (totalCash - vehicles[i].price >= 0)
                {
                    priceNeeded = vehicles[i].price;
                    infoText.text = "Unlock A New Vehicle For " + priceNeeded.ToString() + " Coins.";
                    priceNeededText.text = "-" + priceNeeded.ToString();
                    bestBuyButton.interactable = true;
                    Debug.Log(vehicles[i].name);
                    // The lambda captures i; the break that follows keeps i at this car's index
                    // when the button is clicked.
                    bestBuyButton.onClick.AddListener(() =>
                    {
                        if (vehicles[i].purchased || vehicles[i].selected)
                        {
                            Debug.Log("Vehicle Already Purchased And Selected.");
                            return;
                        }
                        else
                        {
                            // Hides the displayed car, pays, and makes the bought car both
                            // purchased and selected while demoting the old one; index and
                            // lastSelected both move to it.
                            vehicles[index].vehicleObject.gameObject.SetActive(false);

                            cashManager.instance.decrementCash(vehicles[i].price);
                            totalCash = cashManager.instance.totalCash;
                            vehicles[i].purchased = true;
                            PlayerPrefs.SetString(vehicles[i].name, "purchased");

                            PlayerPrefs.SetString(vehicles[lastSelected].name, "purchased");
                            vehicles[lastSelected].selected = false;
                            vehicles[i].selected = true;
                            vehicleText.text = vehicles[i].name + " - Selected";
                            PlayerPrefs.SetString(vehicles[i].name, "selected");
                            PlayerPrefs.Save();
                            lastSelected = index = i;
                            vehicles[index].vehicleObject.gameObject.SetActive(true);

                            infoText.text = "Congrats!! Please restart to play with brand new vehicle!";
                            priceNeeded = 0;
                            priceNeededText.text = string.Empty;
                        }

                    });
                    break;
                }
                else
                {
                    priceNeeded = vehicles[i].price - totalCash;
                    infoText.text = "Need " + priceNeeded.ToString() + " Coins More To Unlock A New Car.";
                    priceNeededText.text = "-" + priceNeeded.ToString();
                    bestBuyButton.interactable = false;
                }

            }
        }
    }
}
