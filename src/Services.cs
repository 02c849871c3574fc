/*
 * Builds JSON request bodies for a set of named web service methods, sends each one through
 * CallService, and routes every reply back to public delegate fields that other code assigns. Each
 * public request method fills a JSONObject and calls CallService, which tells
 * MultiplayerManager.Connection a call was sent and subscribes OnRequestComplete and
 * OnRequestError to the Request it makes. OnRequestComplete switches on the method name, parses
 * the body as JSON (XML for the SmartFox config), and passes it through HandleResponse, which
 * checks the Result flag and then either calls a per-method handler or turns the failure into an
 * OnException code. A reply is tied to its call only by the method name, so two outstanding calls
 * of the same method both report through the same delegate.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Xml;
using System.Xml.Linq;

public class Services : Singleton<Services> {

    #region Delegates

    public delegate void LoginCompletedDelegate(JSONObject loginresult);
    public delegate void RegisterCompletedDelegate(JSONObject registerResult);
    public delegate void PlayerDetailsDelegate(JSONObject playerDetails);
    public delegate void LeagueDelegate(List<JSONObject> userList);
    public delegate void EmptyDelegate();
    public delegate void ExceptionDelegate(int errorCode, string errorMessage);
    public delegate void JsonDelegate(JSONObject response);
    public delegate void SmartfoxConfigDelegate(string serverIp, int serverPort, string zoneName);
    public delegate void BoolDelegate(bool boolean);
    public delegate void DeleteSetupDelegate();
    public delegate void LoadSetupDelegate(JSONObject obj);
    public delegate void SaveSetupDelegate(JSONObject obj);
    public delegate void PaymentCompleted(JSONObject obj);

    #endregion

    #region Event Handlers

    // Callbacks
    public LoginCompletedDelegate       OnLoginCompleted;
    /// <summary>
    /// The callbacks are public delegate fields, not events, so assigning one with = replaces any
    /// handler already attached. Each is invoked only after a null check, so an unassigned callback
    /// silently discards its result.
    /// </summary>
    public JsonDelegate                 OnRegisterOrConnect;
    public JsonDelegate                 OnLinkAuthenticationCompleted;
    public EmptyDelegate                OnFacebookAccountAlreadyLinked;
    public RegisterCompletedDelegate    OnRegisterCompleted;
    public PlayerDetailsDelegate        OnPlayerDetails;
    public LeagueDelegate               OnLeagueLoaded;
    public EmptyDelegate                OnVerifyUserTokenCompleted;
    /// <summary>
    /// Receives every failure as a code plus text: 1006 for an unparseable or null body, 2000 for a
    /// transport error, 2001 when the expected result wrapper is absent, 2002 for an unrecognised
    /// MessageCode and 2004 for a missing Result flag.
    /// </summary>
    public ExceptionDelegate            OnException;
    public EmptyDelegate                OnInvitationSend;
    public EmptyDelegate                OnResetPasswordEmailSend;
    public JsonDelegate                 OnAssetsLoaded;
    public JsonDelegate                 OnItemBought;
    public EmptyDelegate                OnProfileUpdated;
    public JsonDelegate                 OnDisplayNamesReceived;
    public SmartfoxConfigDelegate       OnSmartfoxConfigLoaded;
    public BoolDelegate                 OnDisplayNameAvailable;
    public BoolDelegate                 OnEmailAvailable;
    public DeleteSetupDelegate          OnSetupDeleted;
    public SaveSetupDelegate            OnSetupSaved;
    public LoadSetupDelegate            OnSetupLoaded;
    public PaymentCompleted             OnPaymentCompleted;
    public JsonDelegate                 OnPurchaseOptionsReceived;
    public JsonDelegate                 OnBattleCoinsRewardGiven;

    #endregion

    #region Initialization

    /// <summary>
    /// Nothing is set up at wake; all state lives in the delegate fields.
    /// </summary>
    public override void SingletonAwake() {}

    private void Update() {

    }

    #endregion

    #region Services

    // Login for a user
    public void Login(string email, string password, int authTypeId, int platformType) {

        // Set up the send object
        JSONObject jsonObject     = new JSONObject();
        JSONObject authData        = new JSONObject();

        // The credentials travel nested under authData. UniqueValue is a fresh 32-character string
        // from GetRandomString on every call, so two otherwise identical logins still send
        // different bodies.
        jsonObject.AddField("authData", authData);
        authData.AddField("AuthData", password);
        authData.AddField("AuthId", email);
        authData.AddField("AuthTypeId", authTypeId);
        authData.AddField("Locale", "nl");
        authData.AddField("PlatformType", platformType);
        authData.AddField("UniqueValue", GetRandomString(32));

        // Do the call
        CallService("Login", jsonObject);
    }

    // Link authentication for a user
    public void LinkAuthentication(string email, string password, string userToken) {

        // Set up the send object
        JSONObject jsonObject = new JSONObject();
        JSONObject authData = new JSONObject();

        jsonObject.AddField("authData", authData);

        authData.AddField("AuthData", password);
        authData.AddField("AuthId", email);
        // Unlike Login, the auth type is fixed at 2 rather than taken from a parameter, and the
        // existing userToken goes alongside authData at the top level.
        authData.AddField("AuthTypeId", 2);

        jsonObject.AddField("disconnect", false);
        jsonObject.AddField("userToken", userToken);

        // Do the call
        CallService("LinkAuthentication", jsonObject);
    }

    // Register for a user
    public void Register(string username, string email, string password, int authTypeId) {

        // Set up the send object
        JSONObject jsonObject     = new JSONObject();
        JSONObject authData        = new JSONObject();
        JSONObject userData        = new JSONObject();

        // authData carries the credentials and userData the profile; the notification and
        // mailing-list flags are always sent as false.
        jsonObject.AddField("authData", authData);
        jsonObject.AddField("userData", userData);

        authData.AddField("AuthData", password);
        authData.AddField("AuthId", email);
        authData.AddField("AuthTypeId", authTypeId);

        userData.AddField("AllowEmailNotification", false);
        userData.AddField("DisplayName", username);
        userData.AddField("MailingList", false);
        userData.AddField("UserAccountType", 1);

        // Do the call
        CallService("RegisterPlayer", jsonObject);
    }
    public void LoadSmartfoxConfig() {
        // Set up the send object
        JSONObject jsonObject     = new JSONObject();
        jsonObject.AddField("version", "3.0");
        // The platform enum is sent as its integer value, and the reply to this call is parsed as
        // XML rather than JSON in OnRequestComplete.
        jsonObject.AddField("platformType", (int)GameModel.Instance.PlatformType);

        // Do the call
        CallService("GetSmartFoxConfig", jsonObject, false);
    }

    public void SendInvitationEmail(string userToken, string friendEmail, string message) {

        Debug.Log("Services : SendInvitationEmail email= " + friendEmail + ", message= " + message);

        // Set up the send object
        JSONObject emailAddressesArray     = new JSONObject(JSONObject.Type.ARRAY);
        // Even a single address goes in as a one-element JSON array under emailAddresses.
        emailAddressesArray.Add(friendEmail);

        JSONObject jsonObject     = new JSONObject();
        jsonObject.AddField("userToken", userToken);
        jsonObject.AddField("emailAddresses", emailAddressesArray);
        jsonObject.AddField("messageText", message);

        // Do the call
        CallService("SendInvitationEmail", jsonObject);
    }

    // Gets the display names matching the given part
    public void GetDisplayNames(string firstNamePart) {

        // Set up the send object
        JSONObject jsonObject     = new JSONObject();
        jsonObject.AddField("displayName", firstNamePart);

        // Do the call
        CallService("GetDisplayNames", jsonObject, false);
    }

    // Validates if an email address is already in use
    public void IsEmailAvailable(string email) {

        // Set up the send object
        JSONObject jsonObject     = new JSONObject();
        jsonObject.AddField("email", email);

        // Do the call
        CallService("IsEmailAvailable", jsonObject, false);
    }

    // Validates if a display name is already in use
    public void IsDisplayNameAvailable(string displayName) {

        // Set up the send object
        JSONObject jsonObject     = new JSONObject();
        jsonObject.AddField("displayName", displayName);

        // Do the call
        CallService("IsDisplayNameAvailable", jsonObject, false);
    }

    // Get the details of a player
    // httpService: GetPlayerDetails
    public void GetPlayerDetails(string userToken) {

        Debug.Log("Services : GetPlayerDetails");

        // Set up the send object
        JSONObject jsonObject     = new JSONObject();
        jsonObject.AddField("userToken", userToken);

        // Do the call
        CallService("GetPlayerDetails", jsonObject, false);
    }

    // Give the current player the battle coins reward
    // httpService: GiveBattleCoinsReward
    public void GiveBattleCoinsReward(string userToken, string type, string code) {

        // Set up the send object
        JSONObject jsonObject     = new JSONObject();
        // The reply comes back under GiveBattleCoinsRewardResult and reaches
        // OnBattleCoinsRewardGiven only when its Result flag is not false.
        jsonObject.AddField("userToken", userToken);
        jsonObject.AddField("type", type);
        jsonObject.AddField("code", code);

        // Do the call
        CallService("GiveBattleCoinsReward", jsonObject);
    }

    // Get a list with players
    // httpService: GetPlayersRankingOrder
    public void GetPlayersRankingOrder(int leagueId, int page, int pageSize) {

        Debug.Log("Services : GetPlayersRankingOrder leagueId= " + leagueId + " page= " + page + " pageSize= " + pageSize);

        // Set up the send object
        JSONObject jsonObject     = new JSONObject();
        // Paging values are sent as given, without range checks; the reply's UserList array goes
        // to OnLeagueLoaded.
        jsonObject.AddField("leagueId", leagueId);
        jsonObject.AddField("page", page);
        jsonObject.AddField("pageSize", pageSize);

        // Do the call
        CallService("GetPlayersRankingOrder", jsonObject, false);
    }

    // Buy the item and gets the new userCurrency
    // httpService: BuyUserItems
    public void BuyUserItems(int itemTypeId, int userItemId, int cost, bool isDefault, string userToken) {

		Debug.Log ("BuyUserItems");

        // Set up the send object
        JSONObject jsonObject             = new JSONObject();
        JSONObject userItemJsonObject     = new JSONObject();

        userItemJsonObject.AddField("Cost", cost);
        userItemJsonObject.AddField("IsDefault", isDefault);
        userItemJsonObject.AddField("ItemTypeId", itemTypeId);
        userItemJsonObject.AddField("UserItemId", userItemId);
        userItemJsonObject.AddField("UserToken", userToken);

        JSONObject userItemsArray     = new JSONObject(JSONObject.Type.ARRAY);
        // The one item is wrapped in a one-element userItems array; the reply is unwrapped from
        // BuyUserItemsResult and goes to OnItemBought.
        userItemsArray.Add(userItemJsonObject);

        jsonObject.AddField("userItems", userItemsArray);

        // DO the call
        CallService("BuyUserItems", jsonObject);
    }

    // Updates profile of the player
    // httpService: UpdateProfile
    public void UpdateProfile(Dictionary<string, string> givenUserObject, int languageId, string userToken) {

        // Set up the send object
        JSONObject jsonObject             = new JSONObject();
        JSONObject userObject             = new JSONObject();

        // Loop through the given dictionnary
        foreach (KeyValuePair<string, string> entry in givenUserObject) {
            // Each dictionary entry becomes a string field of the user object; LanguageId and
            // UserToken are appended after the loop.
            userObject.AddField(entry.Key, entry.Value);
        }

        jsonObject.AddField("user", userObject);
        userObject.AddField("LanguageId", languageId);
        userObject.AddField("UserToken", userToken);

        // Do the call
        Debug.Log("Services; UpdateProfile");
        CallService("UpdateProfile", jsonObject);
    }

    // Validate authority of a token
    public void VerifyUserToken(string userToken) {

        // Set up the send object
        JSONObject jsonObject     = new JSONObject();
        // The method name VerifyUsertoken passed to CallService below must match the case label in
        // OnRequestComplete exactly, or the reply falls to the default branch and is ignored.
        jsonObject.AddField("userToken", userToken);
        // rand is a random int from 1,000,000,000 to 1,999,999,999, because Random.Range excludes
        // its int max. This makes the body differ between otherwise identical calls.
        jsonObject.AddField("rand", UnityEngine.Random.Range(1000000000, 2000000000));
        jsonObject.AddField("displayname", "servicesavailable");
        // Do the call
        CallService("VerifyUsertoken", jsonObject, false);
    }

    // Send email for resetting password
    // httpService: SendResetPasswordEmail
    public void SendResetPasswordEmail(string emailAddress) {

        // Set up the send object
        JSONObject jsonObject     = new JSONObject();
        jsonObject.AddField("emailAddress", emailAddress);
        // The language id is fixed at 1 rather than taken from a parameter.
        jsonObject.AddField("languageId", 1);
        
        // Do the call
        CallService("SendResetPasswordEmail", jsonObject, false);
    }

    // Gets the assets
    // httpService: GetAssets
    public void GetAssets() {

        // Set up the send object
        JSONObject jsonObject     = new JSONObject();
        // The reply is delivered whole, with no wrapper member to unwrap, after only the Result
        // check.
        jsonObject.AddField("LanguageID", 1);

        // Do the call
        CallService("GetAssets", jsonObject, false);
    }

    public void KillAllRequests() {
        Debug.Log("@@@@@@@@@@@@@@@ KillAllRequests");
        // FindObjectsOfType returns only active Request components. Each one is removed by
        // destroying its whole GameObject, walking the array from the end.
        Request[] requestList = FindObjectsOfType<Request>();
        if (requestList.Length == 0) return;
        for (int i = requestList.Length-1; i >= 0; i--)
            Destroy(requestList[i].gameObject);
    }

    // Get a board setup
    // httpService: GetBoardSetup
    public void GetBoardSetup(int boardSetupId, string userToken) {

        // Set up the send object
        JSONObject jsonObject     = new JSONObject();
        jsonObject.AddField("userToken", userToken);
        // The same random rand field as in VerifyUserToken makes repeated loads of one setup send
        // different bodies.
        jsonObject.AddField("rand", UnityEngine.Random.Range(1000000000, 2000000000));
        jsonObject.AddField("boardSetupId", boardSetupId);

        // Do the call
        CallService("GetBoardSetup", jsonObject, false);
    }

    // Save a board setup
    // httpService: SaveBoardSetup
    public void SaveBoardSetup(int boardSetupId, XElement boardContent, string name, string userToken) {

        // Set up the send object
        JSONObject jsonObject             = new JSONObject();
        JSONObject boardSetupDataObject   = new JSONObject();

        // userToken sits at the top level, while the setup fields go in the nested boardSetupData
        // object.
        jsonObject.AddField("userToken", userToken);
        jsonObject.AddField("boardSetupData", boardSetupDataObject);

        // Double quotes in the serialized XML get a backslash in front and platform newlines are
        // removed before the text is stored as a JSON string. For example, <b id="3"/> becomes <b
        // id=\"3\"/> on one line.
        boardSetupDataObject.AddField("BoardContent", boardContent.ToString().Replace("\"", "\\\"").Replace(Environment.NewLine, string.Empty));
        // BoardSetupID is sent only for positive ids; 0 or a negative value leaves the field out
        // entirely.
        if (boardSetupId > 0) boardSetupDataObject.AddField("BoardSetupID", boardSetupId);
        boardSetupDataObject.AddField("GameId", 1);
        boardSetupDataObject.AddField("GameVariationId", 9);
        boardSetupDataObject.AddField("Name", name);
        boardSetupDataObject.AddField("CreatedDate", "2015/06/16");

        // Do the call
        CallService("SaveBoardSetup", jsonObject);
    }

    // Delete a board setup
    // httpService: DeleteBoardSetups
    public void DeleteBoardSetups(int boardSetupId, string userToken) {

        // Set up the send object
        JSONObject jsonObject     = new JSONObject();
        jsonObject.AddField("userToken", userToken);
        // As in GetBoardSetup, rand makes each delete body differ.
        jsonObject.AddField("rand", UnityEngine.Random.Range(1000000000, 2000000000));
        jsonObject.AddField("boardSetupId", boardSetupId);

        // Do the call
        CallService("DeleteBoardSetups", jsonObject, false);
    }

    // googlePlayPaymentRequest
    public void GooglePlayPaymentRequest(string userToken, string productId, string orderId, string receipt, string paymentSignature) {

        // Set up the send object
        JSONObject jsonObject           = new JSONObject();
        JSONObject requestJsonObject    = new JSONObject();

        jsonObject.AddField("request", requestJsonObject);
        requestJsonObject.AddField("UserToken", userToken);
        // Here rand is nested inside the request object rather than placed at the top level.
        requestJsonObject.AddField("rand", UnityEngine.Random.Range(1000000000, 2000000000));
        requestJsonObject.AddField("ProductId", productId);
        requestJsonObject.AddField("OrderId", orderId);
        // The receipt's braces become parentheses and its double quotes become ^, so {"a":1} is
        // sent as (^a^:1).
        requestJsonObject.AddField("Receipt", receipt.Replace("{", "(").Replace("}", ")").Replace("\"", "^"));
        requestJsonObject.AddField("PaymentSignature", paymentSignature);

        // Do the call
        CallService("GooglePlayPaymentRequest", jsonObject);
    }

    // iTunesPaymentRequest
    public void ITunesPaymentRequest(string userToken, int purchaseOptionId, string orderId, string receipt, string brokerName) {

        Debug.Log("Services; ITunesPaymentRequest; purchaseOptionId = " + purchaseOptionId + ", orderId = " + orderId + ", brokerName = " + brokerName);

        // Set up the send object
        JSONObject jsonObject           = new JSONObject();
        JSONObject requestJsonObject    = new JSONObject();

        jsonObject.AddField("request", requestJsonObject);
        requestJsonObject.AddField("UserToken", userToken);
        requestJsonObject.AddField("LanguageId", 1);
        requestJsonObject.AddField("PurchaseOptionId", purchaseOptionId);
        requestJsonObject.AddField("TransactionId", orderId);
        // Unlike the Google Play call, the receipt is sent unchanged, and orderId goes out under
        // the name TransactionId.
        requestJsonObject.AddField("ReceiptData", receipt);
        requestJsonObject.AddField("BrokerName", brokerName);

        // Do the call
        Debug.Log("Services; ITunesPaymentRequest");
        CallService("ITunesPaymentRequest", jsonObject);
    }

    // GetITunesPurchaseOptions
    public void GetITunesPurchaseOptions() {

        // Set up the send object
        JSONObject jsonObject           = new JSONObject();
        jsonObject.AddField("LanguageID", 1);

        // Do the call
        CallService("GetITunesPurchaseOptions", jsonObject, false);
    }

    #endregion

    #region Response Handlers

    private void HandleXMLResponse(string response, string resultName, Action<XmlDocument> responseHandler) {

        XmlDocument xmlDoc = new XmlDocument();
        // Setting XmlResolver to null stops LoadXml from resolving external DTDs or entities
        // referenced by the response.
        xmlDoc.XmlResolver = null;

        // Only LoadXml is guarded: malformed XML reports 1006 and skips the handler, but an
        // exception thrown inside responseHandler is not caught here.
        try {
            xmlDoc.LoadXml(response);
        } catch {
            ExceptionOccurred(1006, "response not in correct format");
            return;
        }

        responseHandler(xmlDoc);
    }

    /// <summary>
    /// Reached only through HandleResponse, after the LoginResult wrapper is found and its Result
    /// flag is not false.
    /// </summary>
    private void LoginCompleted(JSONObject result) {
        if (OnLoginCompleted != null) OnLoginCompleted(result);
    }

    private void LinkAuthenticationCompleted(JSONObject obj) {
        if (OnLinkAuthenticationCompleted != null) OnLinkAuthenticationCompleted(obj);
    }

    private void RegisterCompleted(JSONObject result) {
        if (OnRegisterCompleted != null) OnRegisterCompleted(result);
    }

    private void SmartfoxConfigLoaded(XmlDocument xmlDoc) {
        // The document needs a SmartFoxConfig root with ip, port and zone children. A missing node
        // makes SelectSingleNode return null and the InnerText access throw, and int.Parse throws
        // on a non-numeric port; neither case is reported through OnException.
        string serverIp             = xmlDoc.SelectSingleNode("/SmartFoxConfig/ip").InnerText;
        int serverPort              = int.Parse(xmlDoc.SelectSingleNode("/SmartFoxConfig/port").InnerText);
        string zoneName             = xmlDoc.SelectSingleNode("/SmartFoxConfig/zone").InnerText;

        if (OnSmartfoxConfigLoaded != null) OnSmartfoxConfigLoaded(serverIp, serverPort, zoneName);
    }
    
    private void GetPlayerDetailsCompleted(JSONObject result) {
        // Passes on only the User member of the response, not the whole object.
        if (OnPlayerDetails != null) OnPlayerDetails(result["User"]);
    }

    /// <summary>
    /// Receives raw response text rather than a JSONObject. The reply is neither parsed nor checked
    /// for a Result flag, so the callback fires for any completed request.
    /// </summary>
    private void VerifyUserTokenCompleted(string result) {

        Debug.Log("VerifyUserTokenCompleted result= " + result);

        if (OnVerifyUserTokenCompleted != null) OnVerifyUserTokenCompleted();
    }

    private void LeagueLoaded(JSONObject result) {
        // Hands over the underlying list of the UserList array rather than the JSONObject itself.
        if (OnLeagueLoaded != null) OnLeagueLoaded(result["UserList"].list);
    }

    /// <summary>
    /// The reply content is discarded; listeners learn only that the call passed the Result check.
    /// </summary>
    private void InvitationSend(JSONObject result) {
        if (OnInvitationSend != null) OnInvitationSend();
    }

    private void AssetsLoaded(JSONObject result) {
        if (OnAssetsLoaded != null) OnAssetsLoaded(result);
    }

    /// <summary>
    /// As with invitations, only the fact of success reaches OnProfileUpdated; the result is just
    /// logged.
    /// </summary>
    private void ProfileUpdated(JSONObject result) {
		
        Debug.Log("Services; ProfileUpdated result= " + result);

        if (OnProfileUpdated != null) OnProfileUpdated();
    }

    private void DisplayNamesReceived(JSONObject result) {
        if (OnDisplayNamesReceived != null) OnDisplayNamesReceived(result);
    }

    private void ItemBought(JSONObject result) {
        if (OnItemBought != null) OnItemBought(result);
    }

    private void IsDisplayNameAvailableReceived(JSONObject obj) {
        // The whole response is a bare JSON value. It counts as available only when it serializes
        // exactly to true; anything else gives false.
        if (OnDisplayNameAvailable != null) OnDisplayNameAvailable(obj.ToString() == "true");
    }

    private void IsEmailAvailableReceived(JSONObject obj) {
        if (OnEmailAvailable != null) OnEmailAvailable(obj.ToString() == "true");
    }

    private void ResetPasswordEmailReceived(JSONObject obj) {
        if (OnResetPasswordEmailSend != null) OnResetPasswordEmailSend();
    }

    /// <summary>
    /// The reply body is dropped; OnSetupDeleted carries no data.
    /// </summary>
    private void DeleteBoardSetupsCompleted(JSONObject obj){
        if (OnSetupDeleted!=null) OnSetupDeleted();
    }

    private void GetBoardSetupCompleted(JSONObject obj){
        if (OnSetupLoaded!=null) OnSetupLoaded(obj);
    }

    private void BattleCoinsRewardGiven(JSONObject obj){
        if (OnBattleCoinsRewardGiven != null) OnBattleCoinsRewardGiven(obj);
    }

    private void SaveBoardSetupCompleted(JSONObject obj){
        if (OnSetupSaved!=null) OnSetupSaved(obj);
    }

    private void ITunesPaymentRequestCompleted(JSONObject obj) {

        Debug.Log("ITunesPaymentRequestCompleted: " + obj);

        if(OnPaymentCompleted != null){
            OnPaymentCompleted(obj);
        }
    }

    private void GetITunesPurchaseOptionsCompleted(JSONObject obj) {

        Debug.Log(" # # # Services; GetITunesPurchaseOptionsCompleted; obj = " + obj);

        if(OnPurchaseOptionsReceived != null){
            OnPurchaseOptionsReceived(obj);
        }
    }

    /// <summary>
    /// Google Play and iTunes payments both report through the same OnPaymentCompleted callback, so
    /// a listener cannot tell which store replied from the callback alone.
    /// </summary>
    private void GooglePlayPaymentRequestCompleted(JSONObject obj) {
        if(OnPaymentCompleted != null){
            OnPaymentCompleted(obj);
        }
    }

    #endregion

    // Add options for all services here
    private void OnRequestComplete(Request request) {

        Debug.Log("OnRequestComplete " + request.method);

        // CallReceived runs before dispatch for every completed request, pairing with the CallSend
        // made in CallService; OnRequestError makes the same call on failure.
        MultiplayerManager.Connection.CallReceived(request.method);

        // Dispatch is by the method string given to CallService. An empty resultName means the
        // body is checked and delivered as is, while a named one unwraps that top-level member
        // first. An unknown method falls to default and is ignored.
        switch (request.method) {
            case "VerifyUsertoken":
                VerifyUserTokenCompleted(request.www.text);
                break;
            case "Login":
                HandleResponse(new JSONObject(request.www.text), "LoginResult", LoginCompleted);
                break;
            case "LinkAuthentication":
                HandleResponse(new JSONObject(request.www.text), "LinkAuthenticationResult", LinkAuthenticationCompleted);
                break;
            case "RegisterPlayer":
                HandleResponse(new JSONObject(request.www.text), "RegisterPlayerResult", RegisterCompleted);
                break;
            case "GetSmartFoxConfig":
                // The SmartFox config is the only XML response here; HandleXMLResponse does not
                // use the empty resultName.
                HandleXMLResponse(request.www.text, string.Empty, SmartfoxConfigLoaded);
                break;
            case "GetPlayerDetails":
                HandleResponse(new JSONObject(request.www.text), string.Empty, GetPlayerDetailsCompleted);
                break;
            case "GetPlayersRankingOrder":
                HandleResponse(new JSONObject(request.www.text), "GetPlayersRankingOrderResult", LeagueLoaded);
                break;
            case "GiveBattleCoinsReward":
                HandleResponse(new JSONObject(request.www.text), "GiveBattleCoinsRewardResult", BattleCoinsRewardGiven);
                break;
            case "SendInvitationEmail":
                HandleResponse(new JSONObject(request.www.text), "SendInvitationEmailResult", InvitationSend);
                break;
            case "SendResetPasswordEmail":
                HandleResponse(new JSONObject(request.www.text), "SendResetPasswordEmailResult", ResetPasswordEmailReceived);
                break;
            case "GetAssets":
                HandleResponse(new JSONObject(request.www.text), string.Empty, AssetsLoaded);
                break;
            case "UpdateProfile":
                HandleResponse(new JSONObject(request.www.text), "UpdateProfileResult", ProfileUpdated);
                break;
            case "GetDisplayNames":
                HandleResponse(new JSONObject(request.www.text), string.Empty, DisplayNamesReceived);
                break;
            case "BuyUserItems":
                HandleResponse(new JSONObject(request.www.text), "BuyUserItemsResult", ItemBought);
                break;
            case "IsDisplayNameAvailable":
                HandleResponse(new JSONObject(request.www.text), string.Empty, IsDisplayNameAvailableReceived);
                break;
            case "IsEmailAvailable":
                HandleResponse(new JSONObject(request.www.text), string.Empty, IsEmailAvailableReceived);
                break;
            case "SaveBoardSetup":
                HandleResponse(new JSONObject(request.www.text), string.Empty, SaveBoardSetupCompleted);
                break;
            case "GetBoardSetup":
                HandleResponse(new JSONObject(request.www.text), string.Empty, GetBoardSetupCompleted);
                break;
            case "DeleteBoardSetups":
                HandleResponse(new JSONObject(request.www.text), string.Empty, DeleteBoardSetupsCompleted);
                break;
            case "GooglePlayPaymentRequest":
                HandleResponse(new JSONObject(request.www.text), "GooglePlayPaymentRequestResult", GooglePlayPaymentRequestCompleted);
                break;
            case "ITunesPaymentRequest":
                HandleResponse(new JSONObject(request.www.text), "ITunesPaymentRequestResult", ITunesPaymentRequestCompleted);
                break;
            case "GetITunesPurchaseOptions":
                HandleResponse(new JSONObject(request.www.text), "GetITunesPurchaseOptionsResult", GetITunesPurchaseOptionsCompleted);
                break;

            default:
                break;
        }
    }

    private void HandleMessageCodes(JSONObject result, string resultName) {

        Debug.Log("HandleMessageCodes " + result["MessageCode"].str);


        // Only two message codes have their own callbacks. AuthGoRegisterOrConnect forwards the
        // User member, DuplicateRecord fires OnFacebookAccountAlreadyLinked with no data, and
        // every other code becomes error 2002 with text such as "LoginResult : " followed by the
        // ResultDescription.
        switch (result["MessageCode"].str) {
            case "AuthGoRegisterOrConnect":
                if (OnRegisterOrConnect != null) OnRegisterOrConnect(result["User"]);
                break;
            case "DuplicateRecord":
                if (OnFacebookAccountAlreadyLinked != null) OnFacebookAccountAlreadyLinked();
                break;
            default:
                ExceptionOccurred(2002, resultName + " : " + result["ResultDescription"]);
                break;
        }
    }

    /// <summary>
    /// Only an explicit false Result counts as an error. A true Result gives false, and an object
    /// with no Result field also gives false, so such a response goes straight to its handler.
    /// </summary>
    private bool ResultHasError(JSONObject result) {

        if (result.HasField("Result"))  {

            if (result["Result"].b) return false;
            else return true;

        } else {
            return false;
        }
    }

    /// <summary>
    /// Sends a false Result on to HandleMessageCodes; resultName only labels the error text.
    /// </summary>
    private void HandleResultError(JSONObject result, string resultName) { 

        Debug.Log("+++++ HandleResultError " + result);

        if(result.HasField("Result")) {
            if(!result["Result"].b) {
                HandleMessageCodes(result, resultName);
            }

        } else {
            ExceptionOccurred(2004, resultName + " has no result flag");

        }
    }

    /// <summary>
    /// This is the single point for all failure reporting; with no OnException handler assigned,
    /// errors are dropped silently.
    /// </summary>
    private void ExceptionOccurred(int errorCode, string errorMessage) { 
        if (OnException != null) OnException(errorCode, errorMessage);
    }

    private void OnRequestError(Request request) { 

        MultiplayerManager.Connection.CallReceived(request.method);

        // A transport-level failure reports code 2000 with just the method name as the message.
        ExceptionOccurred(2000, request.method);
    }

    private void CallService(string method, JSONObject jsonObject, bool postRequest = true) {

        // CallSend is told before the request exists. The completion and error handlers are
        // attached right after Request.Make returns, and postRequest is passed through unchanged
        // (true unless a caller passes false).
        MultiplayerManager.Connection.CallSend(method);

        Request request           = Request.Make(method, jsonObject, postRequest);
        request.OnComplete       += OnRequestComplete;
        request.OnError          += OnRequestError;
    }

    private string GetRandomString(int length) {

        // The alphabet has 62 characters. Random.Range with int arguments excludes its max, so
        // each index is 0 to 61 and every character can appear.
        string chars = "0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";

        string randomString = "";
        for (int i = 0; i < length; i++) {
            // Each iteration appends one randomly chosen character, so the result has exactly
            // length characters, and a length of 0 returns an empty string.
            randomString += chars.Substring(UnityEngine.Random.Range(0, chars.Length), 1);
        }

        return randomString;
    }

    /// <summary>
    /// Shared validation for every JSON reply: it rejects a null parse, optionally unwraps a named
    /// member, and calls responseHandler only when the Result flag is absent or true.
    /// </summary>
    private void HandleResponse(JSONObject jsonObject, string resultName, Action<JSONObject> responseHandler) {

        // A body that JSONObject could not parse shows up as IsNull and reports 1006 before any
        // field is accessed.
        if (jsonObject.IsNull) {
            ExceptionOccurred(1006, resultName + " jsonObject is null");
            return;
        }

        // With an empty resultName, the top-level object itself is checked and handed over, as for
        // GetPlayerDetails or GetAssets.
        if (resultName == string.Empty) {

            if (ResultHasError(jsonObject)) {
                HandleResultError(jsonObject, resultName);
                return;
            } else {
                responseHandler(jsonObject);
                return;
            }
        }

        // Otherwise the named member is unwrapped. For resultName LoginResult,
        // {"LoginResult":{"Result":true}} passes the inner object to LoginCompleted, a Result of
        // false goes to HandleResultError, and a body without LoginResult reports 2001.
        if (jsonObject.HasField(resultName))  {

            JSONObject result = jsonObject[resultName];

            if (ResultHasError(result)) {
                HandleResultError(result, resultName);
                return;
            } else {
                responseHandler(result);
                return;
            }

        } else {

            ExceptionOccurred(2001, resultName + " was no found in response");
        }
    }
}
