using System;
using UnityEngine;
using UnityEngine.Events;

namespace GarnoNo
{
    /// <summary>
    /// The player's money, saved as text under "CurrencyKey" (the key the developer panel writes).
    /// A new player starts with startingCurrency.
    /// </summary>
    public class RGUserDataManager : MonoSingleton<RGUserDataManager>
    {
        private static readonly string CurrencyKey = "CurrencyKey";
        private static readonly string UserCreatedKey = "UserCreated";

        public UnityAction<double> OnCurrencyUpdate;

        [SerializeField] private double startingCurrency = 200;

        private bool isCurrencyLoaded;
        private double currency;

        public bool IsNewUser { get; private set; }

        public double Currency
        {
            get
            {
                if (!isCurrencyLoaded)
                {
                    currency = PlayerPrefs.HasKey(CurrencyKey) ? Convert.ToDouble(PlayerPrefs.GetString(CurrencyKey)) : startingCurrency;
                    isCurrencyLoaded = true;
                }

                return currency;
            }
            set
            {
                currency = value;
                isCurrencyLoaded = true;
                PlayerPrefs.SetString(CurrencyKey, currency.ToString());
                OnCurrencyUpdate?.Invoke(currency);
            }
        }

        public override void Init()
        {
            IsNewUser = !PlayerPrefs.HasKey(UserCreatedKey);
            PlayerPrefs.SetInt(UserCreatedKey, 1);
        }
    }
}
