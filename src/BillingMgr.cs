/*
 * Bridges the native in-app purchase plugin to the game. Start creates the result list and
 * initializes the plugin. Each Update, unless forceHide is set, pops the waiting messages and
 * acknowledges each transaction. It parses each message into a Result and routes it to purchase,
 * restore or state-change handling, which queue Results. LateUpdate hands that frame's queue to
 * RequestReceived. A successful restore opens a window of WAIT_FOR_NEW_MESSAGE_TIME seconds, after
 * which a silent restore result is queued if no state change arrived.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using LitJson;

public class BillingMgr : MonoBehaviour
{
    // NOTE: the order should NOT be changed conventionally
    public enum ResultCode
    {
        RESULT_ERROR = 0,                    // 에러
        RESULT_SILENT,                       // 무시
        RESULT_OK,                           // Response: RESULT_OK = "<request_id>"
        RESULT_USER_CANCELED,                // Response: RESULT_USER_CANCELED = "<request_id>"
        RESULT_SERVICE_UNAVAILABLE,          // Response: RESULT_SERVICE_UNAVAILABLE = "<request_id>"
        RESULT_BILLING_UNAVAILABLE,          // Response: RESULT_BILLING_UNAVAILABLE = "<request_id>"
        RESULT_ITEM_UNAVAILABLE,             // Response: RESULT_ITEM_UNAVAILABLE = "<request_id>"
        RESULT_DEVELOPER_ERROR,              // Response: RESULT_DEVELOPER_ERROR = "<request_id>"
        PURCHASED,                           // PurchaseState: PURCHASED = "<order_id>" 
        CANCELED,                            // PurchaseState: CANCELED = "<order_id>"
        REFUNDED                             // PurchaseState: REFUNDED = "<order_id>"
    }

    public enum Status
    {
        UNKNOWN,
        SUPPORTED,
        UNSUPPORTED
    }

    /// <summary>
    /// Names are parsed from the first token of a native message; NONE marks the placeholder
    /// result.
    /// </summary>
    public enum ResultType 
    {
        PURCHASE_REQUEST_RECEIVED,
        RESTORE_REQUEST_RECEIVED,
        PURCHASE_STATE_CHANGED,
        NONE
    }

    public enum PurchaseChangeResult
    {
        None,
        Inventory,
        Level
    }

    public class Result
    {
        public ResultType mType;
        public ListingMgr.Record mRecord;   // mRecord is set for both Response and PurchaseStateChanged
        public ResultCode mCode;            // mCode is set for Response only

        public Result(ResultType type, ListingMgr.Record record, string code)
        {
            mType = type;
            mRecord = record;
            // Maps the code name to its ResultCode; any other string throws
            // MissingReferenceException.
            switch (code)
            {
                case "RESULT_ERROR":                    mCode = ResultCode.RESULT_ERROR; break;
                case "RESULT_SILENT":                   mCode = ResultCode.RESULT_SILENT; break;
                case "RESULT_OK":                       mCode = ResultCode.RESULT_OK; break;
                case "RESULT_USER_CANCELED":            mCode = ResultCode.RESULT_USER_CANCELED; break;
                case "RESULT_SERVICE_UNAVAILABLE":      mCode = ResultCode.RESULT_SERVICE_UNAVAILABLE; break;
                case "RESULT_BILLING_UNAVAILABLE":      mCode = ResultCode.RESULT_BILLING_UNAVAILABLE; break;
                case "RESULT_ITEM_UNAVAILABLE":         mCode = ResultCode.RESULT_ITEM_UNAVAILABLE; break;
                case "RESULT_DEVELOPER_ERROR":          mCode = ResultCode.RESULT_DEVELOPER_ERROR; break;
                case "PURCHASED":                       mCode = ResultCode.PURCHASED; break;
                case "CANCELED":                        mCode = ResultCode.CANCELED; break;
                case "REFUNDED":                        mCode = ResultCode.REFUNDED; break;
                default:
                    throw new MissingReferenceException();
            }
        }

        public void Print()
        {
            string type = "";
            switch (mType)
            {
                case ResultType.PURCHASE_REQUEST_RECEIVED: type = "Purchase"; break;
                case ResultType.RESTORE_REQUEST_RECEIVED: type = "Restore"; break;
                case ResultType.PURCHASE_STATE_CHANGED: type = "Change"; break;
            }
            // Prints a tab, then e.g. "Purchase: RESULT_OK on " followed by the record id.
            DebugLog("\t" + type + ": " + mCode + " on " + mRecord.id);
        }
    }

    public class ProductPrice
    {
        public string title;
        public string description;
        public string price;
        public string id;

        public void Print()
        {
            DebugLog(id + "\t" + title + "\t" + description + "\t" + price);
        }
    }

    // Status Query
    [DllImport("__Internal")]
    public static extern void IAP_Initialize();

    [DllImport("__Internal")]
    public static extern void IAP_Destroy();

    [DllImport("__Internal")]
    public static extern bool IAP_IsAvailable();

    /**
     * jsonString: ["com.alleren.cordy.ID1", "com.alleren.cordy.ID2", ...]
     */
    [DllImport("__Internal")]
    public static extern void IAP_RequestProductList(string jsonString);

    [DllImport("__Internal")]
    public static extern string IAP_GetProductList();

    [DllImport("__Internal")]
    public static extern bool IAP_Buy(string productID);

    [DllImport("__Internal")]
    public static extern bool IAP_RestoreTransactions();

    /**
     * for response message
     * ["responseCode:<request_id>", "ok", ...]
     * 
     * for purchase state
     * ["purchaseState:<order_id>:<notificationID>", "purchased", ...]
     */
    [DllImport("__Internal")]
    public static extern string IAP_PopMessage();


    /**
     * after processing, you must call this function to notify the delivery has been verified
     */
    [DllImport("__Internal")]
    public static extern void IAP_NotifyTransaction(string transactionID);

    [DllImport("__Internal")]
    public static extern bool IAP_IsRestoring();

    //////////////////////////////////
    // MonoBehaviour
    private const string PRODUCT_PREFIX = "com.alleren.cordy.";
    private const float WAIT_FOR_NEW_MESSAGE_TIME = 20.0f;

    public bool DBGBillingSupported;
    public float DBGResponseDelayInSec;
    public float DBGPurchaseStateChangeDelayInSec;
    public ResultCode DBGResponseCode;
    public ResultCode DBGPurchaseState;
    public string DBGProductID;
    public bool forceNotify;
    /// <summary>
    /// When set, Update returns at once: no messages are popped and the restore window doesn't
    /// close.
    /// </summary>
    public bool forceHide;
    
    private static BillingMgr sInst;

    private Status mStatus;

    private Result mNone;
    /// <summary>
    /// Filled by the handlers during Update and swapped for a new list in LateUpdate.
    /// </summary>
    private List<Result> mResults;

    /// <summary>
    /// mIsRestoring is set when a restore succeeds and cleared WAIT_FOR_NEW_MESSAGE_TIME seconds
    /// after mLastCheckedTime; mRestoreCount counts state-change messages and is reset when a
    /// restore succeeds.
    /// </summary>
    private float mLastCheckedTime;
    private bool mIsRestoring;
    private int mRestoreCount;

    public static BillingMgr SharedInstance { get { return sInst; } }

    public event Action<Result> RequestReceived;

    void Awake()
    {
        // Set in Awake, so SharedInstance is available before any Start.
        sInst = this;
    }

    private static void DebugLog(string msg)
    {
        // Loads the "rawlog" text asset on every call and logs only when it exists.
        var rawLog = Resources.Load("rawlog") as TextAsset;
        if (rawLog != null)
        {
            MultipleLogHandler.RawLog("Billing", msg);
        }
    }

    public void Shutdown()
    {
        IAP_Destroy();
    }

    public void RequestProductPrices(ArrayList productIDs)
    {
        // The id list becomes a JSON array such as ["item1","item2"].
        var json = JsonMapper.ToJson(productIDs);
        DebugLog(json);
        IAP_RequestProductList(json);
    }

    void Start()
    {
        mResults = new List<Result>();
        mNone = new Result(ResultType.NONE, null, "RESULT_SILENT");
        IAP_Initialize();
    }

    // Hands this frame's results to the listeners.
    void LateUpdate()
    {
        var results = mResults;
        // Swapping before invoking means results queued by listeners wait for the next LateUpdate;
        // with no listener, the frame's results are dropped.
        mResults = new List<Result>();
        foreach (var result in results)
        {
            if (RequestReceived != null) RequestReceived(result);
        }
    }

    private void HandlePurchaseResponse(string productID, string responseCode)
    {
        DebugLog("Handle Response");
        var record = ListingMgr.inst.Get(productID);
        // Enum.Parse throws on a code name that is not in ResultCode.
        var resultCode = (BillingMgr.ResultCode)Enum.Parse(typeof(BillingMgr.ResultCode), responseCode);

        if (resultCode == ResultCode.RESULT_OK)
        {
            // An OK response is turned into a PURCHASED state change, so it passes AddPSC's filter
            // like any other.
            AddPSC(new Result(ResultType.PURCHASE_STATE_CHANGED, record, ResultCode.PURCHASED.ToString()));
        }
        else
        {
            var result = new Result(ResultType.PURCHASE_REQUEST_RECEIVED, record, responseCode);
            mResults.Add(result);
            // Every non-OK response is recorded as a "canceled" purchase event.
            Analytics.inst.PurchaseEvent("canceled");
        }
    }

    private void HandleRestoreResponse(string responseCode)
    {
        if (responseCode == "RESULT_OK")
        {
            // A successful restore resets the counter and starts the window that Update times.
            mRestoreCount = 0;
            mIsRestoring = true;
            mLastCheckedTime = Time.time;
            DebugLog("restore is ok");
        }
        else if (responseCode == "RESULT_BILLING_UNAVAILABLE")
        {
            var result = new Result(ResultType.RESTORE_REQUEST_RECEIVED, null, responseCode);
            mResults.Add(result);
            DebugLog("restore is not available");
            Analytics.inst.PurchaseEvent("restore_unavailable");
        }
        else
        {
            var result = new Result(ResultType.RESTORE_REQUEST_RECEIVED, null, responseCode);
            mResults.Add(result);
            DebugLog("restore error: " + responseCode);
            Analytics.inst.PurchaseEvent("restore_error");
        }
    }

    /// <summary>
    /// Queues a state change only when it alters the store state: PURCHASED only for a record not
    /// already Purchased, and CANCELED or REFUNDED only for one that is Purchased or LevelUnlocked.
    /// Null records and other codes are dropped, so e.g. a restored purchase of an item already
    /// Purchased adds nothing.
    /// </summary>
    private void AddPSC(Result result)
    {
        if (result.mRecord != null)
        {
            var storeState = ListingMgr.inst.GetStoreState(result.mRecord);
            if (result.mCode == ResultCode.PURCHASED && storeState != ListingMgr.State.Purchased)
            {
                mResults.Add(result);
            }
            else if (result.mCode == ResultCode.CANCELED || result.mCode == ResultCode.REFUNDED)
            {
                if (storeState == ListingMgr.State.Purchased || storeState == ListingMgr.State.LevelUnlocked)
                {
                    mResults.Add(result);
                }
            }
        }
    }

    void Update()
    {
        if (forceHide)
        {
            return;
        }

        while (true)
        {
            var message = IAP_PopMessage();
            if (String.IsNullOrEmpty(message))
            {
                break;
            }

            // Token 0 is the ResultType name, 1 the product id, 2 the code and 4 the transaction
            // id; messages with fewer than five tokens are skipped. E.g.
            // "PURCHASE_STATE_CHANGED:item1:PURCHASED:n1:t1" acknowledges "t1".
            var tokens = message.Split(':');
            if (tokens.Length > 4) 
            {
                var txnId = tokens[4];
                DebugLog("process txnId: " + txnId);

                // The transaction is acknowledged before the message is parsed, so a message that
                // then fails to parse has still been acknowledged.
                IAP_NotifyTransaction(txnId);

                var result = new Result((ResultType)Enum.Parse(typeof(ResultType), tokens[0]), ListingMgr.inst.Get(tokens[1]), tokens[2]);
                switch (result.mType)
                {
                    case ResultType.PURCHASE_REQUEST_RECEIVED:
                        HandlePurchaseResponse(result.mRecord.id, result.mCode.ToString());
                        // A failed purchase response ends this Update: later messages wait for the
                        // next frame, and the restore check is skipped.
                        if (result.mCode != ResultCode.RESULT_OK) return;
                        break;
                    case ResultType.RESTORE_REQUEST_RECEIVED:
                        HandleRestoreResponse(result.mCode.ToString());
                        break;
                    case ResultType.PURCHASE_STATE_CHANGED:
                        // Counted whether or not a restore is in progress.
                        mRestoreCount++;
                        AddPSC(result);
                        break;
                }
            }
        }

        if (mIsRestoring)
        {
            var curTime = Time.time;
            if (curTime > mLastCheckedTime + WAIT_FOR_NEW_MESSAGE_TIME)
            {
                // e.g. a restore OK at time 100 with no state change by 120 queues a RESULT_SILENT
                // restore result; if any arrived, their own results stand and nothing more is
                // queued.
                if (mRestoreCount == 0)
                {
                    var result = new Result(ResultType.RESTORE_REQUEST_RECEIVED, null, ResultCode.RESULT_SILENT.ToString());
                    mResults.Add(result);
                }
                mIsRestoring = false;
            }
        }
    }
}
