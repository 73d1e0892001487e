using System.Collections.Generic;
using System.Linq;
using Evtelio;
using Evtelio.Purchase;
using Evtelio.Services;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The game root the scene holds: it reaches the service proxy, the purchaser and the analytics,
/// and remembers whether a push told of new data.
/// </summary>
public class EvtelioGame : MonoBehaviour
{
    public static EvtelioGame Instance { get; private set; }

    public static bool HasNewDataReceivedByPush { get; set; }

    [SerializeField]
    private ServiceProxy serviceProxy;

    [SerializeField]
    private UnityPurchaseController purchaser;

    [SerializeField]
    private GoogleAnalytics analytics;

    public ServiceProxy ServiceProxy { get { return serviceProxy; } }

    public IPurchaseController Purchaser { get { return purchaser; } }

    public GoogleAnalytics Analytics { get { return analytics; } }

    public string UniqueUserDiviceId { get { return SystemInfo.deviceUniqueIdentifier; } }

    /// <summary>
    /// A screen of seven inches diagonal or more counts as a tablet.
    /// </summary>
    public bool IsTablet
    {
        get
        {
            if (Screen.dpi <= 0) return false;
            float width = Screen.width / Screen.dpi, height = Screen.height / Screen.dpi;
            return Mathf.Sqrt(width * width + height * height) >= 7f;
        }
    }

    public static void NewDataReceivedFlagHandled()
    {
        HasNewDataReceivedByPush = false;
    }

    void Awake()
    {
        Instance = this;
        // The stored data is read and refreshed from the backend once the proxy's client exists.
        serviceProxy.OnInitialized += (sender, args) => serviceProxy.PrepareData();
        serviceProxy.OnDataReady += (sender, args) => RegisterStoreProducts();
    }

    /// <summary>
    /// Once the catalogue is loaded, the store is set up with its videos and tickets.
    /// </summary>
    private void RegisterStoreProducts()
    {
        if (purchaser.IsInitialized()) return;
        var videos = serviceProxy.AllAvailableProducts.Where(p => p.StoreBundleIDs != null)
            .Select(p => new ProductDefinition(DataVOUtils.GetStoreIdentifierFromProduct(p), ProductType.NonConsumable));
        var tickets = serviceProxy.AvailableTickets.Select(t => new ProductDefinition(DataVOUtils.GetStoreIdentifierFromTicket(t), ProductType.Consumable));
        purchaser.StartProducts = new HashSet<ProductDefinition>(videos.Concat(tickets).Where(d => !string.IsNullOrEmpty(d.id)));
        purchaser.InitializePurchasing();
    }
}
