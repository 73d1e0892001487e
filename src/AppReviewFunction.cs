using UnityEngine;
using Evtelio.UI;
using Evtelio.Services;
using Calladex;

public class AppReviewFunction : MonoBehaviour {


	private bool userInteractedWithRatingDialog = false;

	private static bool AppStartedTrigger = false;

	private int FinishedVideos {
		get{return fv;}
		set{
			fv = value;
			PlayerPrefs.SetInt("finishedVideos",fv);
			PlayerPrefs.Save();
		}
	}
	private int UsefulAppStarts {
		get{return uas;}
		set{
			uas = value;
			PlayerPrefs.SetInt("appStarts",uas);
			PlayerPrefs.Save();
		}
	}

	private AppReviewState State {
		get{return ars;}
		set{
			ars = value;
			PlayerPrefs.SetInt("ratingState",(int)ars);
			PlayerPrefs.Save();
		}
	}

	enum AppReviewState{
		NotUsed,
		NotEnjoyedNoFeedback,
		NotEnjoyedButFeedback,
		EnjoyedNoRate,
		EnjoyedWithRating,
		EnjoyedButOculus,
		NotEnjoyedButOculus,
	}

	int fv; //finishedVideos
	int uas; //AppStarts
	AppReviewState ars;

	void Start(){
		fv = PlayerPrefs.GetInt("finishedVideos",0);
		uas = PlayerPrefs.GetInt("appStarts",0);
		ars = (AppReviewState) PlayerPrefs.GetInt("ratingState",(int)AppReviewState.NotUsed);
		RemoteLog.Log ("Information", "Evtelio App was stared " + UsefulAppStarts + " times. " + FinishedVideos + " Videos were Finished. Rating State is: " + ars);
	}

	// Call This after app start
	public void StartAppRating () {

		bool debugging = UnityEngine.Debug.isDebugBuild;
		bool isOculus = (lanroLia_CameraManager.CurrentDeviceUSED == lanroLia_CameraManager.SupportedCameraTypes.Oculus);
		bool isDaydream = (lanroLia_CameraManager.CurrentDeviceUSED == lanroLia_CameraManager.SupportedCameraTypes.Daydream);
		bool showedOrAnswered = ( userInteractedWithRatingDialog || (int)ars > 0);
		bool lowCounter = (UsefulAppStarts < 0 || FinishedVideos < 3);

		if (isOculus || isDaydream)
			OnFinished ();
		else if (!debugging && (showedOrAnswered || lowCounter )) {
			OnFinished ();
		}
		else {
			ShowInitialDialog ();
		}
		if(!AppStartedTrigger){
			UsefulAppStarts ++;
			AppStartedTrigger = true;
		}
	}

	public void RiseVideoCounter(){
		FinishedVideos ++;
	}

	public void RateInAppStore(){

		string url = GetPlatformAppStoreURL ();

		if (!string.IsNullOrEmpty(url))
		{
			Application.OpenURL(url);
		}
		else
		{
			RemoteLog.Log ("Information", "AppReview::RateInAppStore called, but no URL found!");
		}
	}


	void ShowInitialDialog(){
		MenuSwitcher.Instance.ShowYesNoPopupDialog (
			LocalizationSupport.GetString ("appRatingHead"),
			LocalizationSupport.GetString ("appRatingStartDescription"),
			OnLikePositiveResponse,
			OnLikeNegativeResponse);
	}

	void OnLikePositiveResponse() {
		MenuSwitcher.Instance.ShowYesNoPopupDialog (
			LocalizationSupport.GetString ("appRatingHead"),
			LocalizationSupport.GetString ("appRatingLikeResponsePositive"), 
			OnAppStoreRatingPositiveResponse,
			OnAppStoreRatingNegativeResponse);
		userInteractedWithRatingDialog = true;

		if (lanroLia_CameraManager.CurrentDeviceUSED == lanroLia_CameraManager.SupportedCameraTypes.Oculus)
			State = AppReviewState.EnjoyedButOculus;

	}

	public void OnLikeNegativeResponse() {

		if (lanroLia_CameraManager.CurrentDeviceUSED != lanroLia_CameraManager.SupportedCameraTypes.Oculus) {
			
		MenuSwitcher.Instance.ShowYesNoPopupDialog (
			LocalizationSupport.GetString ("appRatingHead"),
			LocalizationSupport.GetString ("appRatingLikeResponseNegative"), 
			OnFeedbackPositiveResponse,
			OnFeedbackNegativeResponse);
		userInteractedWithRatingDialog = true;

		}

		else {
			State = AppReviewState.NotEnjoyedButOculus;
			ShowThankYouDialog ();
		}
	}

	public void OnAppStoreRatingPositiveResponse() {
		RateInAppStore ();
		ShowThankYouDialog();
		State = AppReviewState.EnjoyedWithRating;
	}

	public void OnAppStoreRatingNegativeResponse() {
		State = AppReviewState.EnjoyedNoRate;
		ShowThankYouDialog();
		Evtelio.Services.GoogleAnalytics.Event.AppReviewLikedButNoRating ();
	}

	public void OnFeedbackPositiveResponse() {
		GiveFeedback ();
		State= AppReviewState.NotEnjoyedButFeedback;
		ShowThankYouDialog();
	}

	public void OnFeedbackNegativeResponse() {
		State = AppReviewState.NotEnjoyedNoFeedback;
		ShowThankYouDialog();
		Evtelio.Services.GoogleAnalytics.Event.AppReviewWithNoFeedback ();
	}

	void GiveFeedback(){

		string platformString = GetPlatformString ();

		string emailAddress = "support@vrapp.example";
		string subject = string.Empty;
		try{
			subject = string.Format(LocalizationSupport.GetString("sendEmailSubject"),platformString);
		}catch{
			subject = "[Feedback] Evtelio App" + platformString;
		}
		

		string mailSubject = MyEscapeURL(subject);
		string body = MyEscapeURL(LocalizationSupport.GetString("sendEmailBody"));

		Application.OpenURL("mailto:" + emailAddress + "?subject=" + mailSubject + "&body=" + body);
	}

	void OnFinished() {
	}

	void ShowThankYouDialog() {
		MenuSwitcher.Instance.ShowClosePopupDialog (
			LocalizationSupport.GetString ("appRatingHead"),
			LocalizationSupport.GetString ("appRatingThankYou"),
			OnFinished,
			PopupDialog.BackgroundImgType.Transparent);
	}

	string GetPlatformAppStoreURL() {
		string url = string.Empty;
	
		if (lanroLia_CameraManager.CurrentDeviceUSED != lanroLia_CameraManager.SupportedCameraTypes.Oculus) {
					url = "https://play.google.com/store/apps/details?id=YOUR_PLAY_STORE_APP_ID";	
		} else {

			url = "https://www.oculus.com/experiences/gear-vr/YOUR_OCULUS_APP_ID/";
		}

		return url;
	}

	string GetPlatformString()
	{
		string platformString = "UNKNOWN";

		#if UNITY_ANDROID
		platformString = "ANDROID";
		#endif
		if(lanroLia_CameraManager.CurrentDeviceUSED == lanroLia_CameraManager.SupportedCameraTypes.Oculus)
		{
			platformString += "GEARVR";
		}

		return platformString;
	}

	private string MyEscapeURL (string url)
	{
		return WWW.EscapeURL(url).Replace("+","%20");
	}
}
