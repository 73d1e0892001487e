using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Evtelio.Purchase;
using Evtelio.Utils;
using Services.VO;
using UnityEngine;

/// <summary>
/// Keeps the vouchers (bought or gifted tickets) on disk, makes their ticket numbers and binds
/// them to the images saved in the gallery.
/// </summary>
public class VoucherSetup : MonoBehaviour
{
    public static VoucherSetup Instance { get; private set; }

    private const string VouchersFile = "vouchers.ar";
    private const string GalleryIdsFile = "voucherGalleryIds.ar";

    public List<VoucherVO> AvailableVouchers { get; private set; }

    public List<VoucherGalleryIdVO> GalleryIds { get; private set; }

    public VoucherVO CurrentVoucher { get; private set; }

    public TicketVO CurrentTicket { get; private set; }

    public bool VouchersAvailable
    {
        get { return AvailableVouchers.Count > 0; }
    }

    public static string LocalDataPath
    {
        get { return Filesystem.Combine(Filesystem.PersistentPath, "TempData"); }
    }

    void Awake()
    {
        Instance = this;
        AvailableVouchers = Load<VoucherVO>(VouchersFile);
        GalleryIds = Load<VoucherGalleryIdVO>(GalleryIdsFile);
    }

    public static Store getOsStore()
    {
        return Application.platform == RuntimePlatform.Android ? Store.GooglePlay : Store.AppleAppStore;
    }

    /// <summary>
    /// Turns every character into one digit: a digit stays, any other character gives its
    /// character code modulo 10, so "ABCDEFGHIJ" gives "5678901234".
    /// </summary>
    public static string GetTicketIdFormTransactionId(string transactionId)
    {
        var digits = new StringBuilder();
        foreach (char c in transactionId)
        {
            digits.Append(char.IsDigit(c) ? c - '0' : c % 10);
        }
        return digits.ToString();
    }

    /// <summary>
    /// The two digit check sum of a numeric ticket id: the id modulo 89.
    /// </summary>
    public static string GenerateCheckSum(string ticketId)
    {
        int rest = 0;
        foreach (char c in ticketId)
        {
            rest = (rest * 10 + (c - '0')) % 89;
        }
        return rest.ToString("00");
    }

    public void CreateVoucherFromTicket(TicketVO ticket, string transactionId)
    {
        CreateVoucherFromTicket(ticket, transactionId, getOsStore());
    }

    /// <summary>
    /// Stores a voucher for the ticket. Its ticket id is built from the date, the content id and
    /// the last ten characters of the transaction, followed by the check sum.
    /// </summary>
    public void CreateVoucherFromTicket(TicketVO ticket, string transactionId, Store store)
    {
        var proxy = EvtelioGame.Instance.ServiceProxy;
        var coaster = proxy.AvailableCoasters == null ? null : proxy.AvailableCoasters.FirstOrDefault(x => x.Id == ticket.Coaster);
        var park = coaster == null || proxy.AvailableParks == null ? null : proxy.AvailableParks.FirstOrDefault(x => x.Id == coaster.Park);
        var boughtAt = DateTime.UtcNow;
        string tail = transactionId.Length > 10 ? transactionId.Substring(transactionId.Length - 10) : transactionId;
        string ticketId = GetTicketIdFormTransactionId(boughtAt.ToString("yyyyMMdd") + ticket.ContentID + tail);

        AvailableVouchers.Add(new VoucherVO {
            Park = park == null ? string.Empty : park.Id.ToString(),
            ParkTitle = park == null ? string.Empty : park.Title,
            CoasterId = ticket.Coaster,
            CoasterTitle = coaster == null ? string.Empty : coaster.Title,
            Images = new VoucherImageGroupVO { Overview = ticket.Images.Overview, Selection = ticket.Images.Selection },
            BoughtAt = boughtAt,
            ContentId = ticket.ContentID,
            ContentTitle = ticket.Title,
            StoreId = (int)store,
            TransactionId = transactionId,
            TicketId = ticketId + GenerateCheckSum(ticketId)
        });
        Save(AvailableVouchers, VouchersFile);
    }

    public string GetPurchaseIdFromVoucher(VoucherVO voucher)
    {
        return "EPV" + voucher.TicketId;
    }

    public void DeleteVoucher(VoucherVO voucher)
    {
        AvailableVouchers.RemoveAll(x => x.TicketId == voucher.TicketId);
        Save(AvailableVouchers, VouchersFile);
    }

    public void AddVoucherGalleryBinding(VoucherVO voucher, string galleryId)
    {
        GalleryIds.Add(new VoucherGalleryIdVO { VoucherId = voucher.TicketId, GalleryId = galleryId });
        Save(GalleryIds, GalleryIdsFile);
    }

    public void PrintGalleryIds()
    {
        foreach (var binding in GalleryIds)
        {
            Debug.Log("Voucher " + binding.VoucherId + " saved as " + binding.GalleryId);
        }
    }

    /// <summary>
    /// Selects the voucher and hands it to the voucher detail view, which may still be hidden.
    /// </summary>
    public void SelectVoucher(VoucherVO voucher)
    {
        CurrentVoucher = voucher;
        foreach (var view in Resources.FindObjectsOfTypeAll<Evtelio.UI.VouchesContentController>()) view.Data = voucher;
    }

    public void SelectTicket(TicketVO ticket)
    {
        CurrentTicket = ticket;
    }

    private static List<T> Load<T>(string file)
    {
        return Filesystem.FileExists(LocalDataPath, file) ? Filesystem.LoadJson<List<T>>(LocalDataPath, file) : new List<T>();
    }

    private static void Save<T>(List<T> list, string file)
    {
        if (!Filesystem.DirectoryExists(LocalDataPath)) Filesystem.CreateDirectory(LocalDataPath, true);
        Filesystem.SaveJson(ref list, LocalDataPath, file, true, false);
    }
}
