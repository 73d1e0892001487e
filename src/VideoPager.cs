/*
 * Shows a list of data entries as pages of three view objects and switches pages by button or by
 * swipe. loadData fills the list from one of several sources, chosen by the next screen. Two
 * UiGroupAnimator groups take turns: the new page is built into one group while the other still
 * holds the old page, and the useAlternateLayout flag records which is which. NextPage and
 * LastPage build the new page at once and then run PagingAsync to slide and fade between the
 * groups. A swipe goes InitSwipe, then SwipeMove repeatedly, then EndSwipe, which hands off to
 * PagingAsync to either finish the move or snap back.
 */
using UnityEngine;
using Evtelio;
using Evtelio.UI;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using Services.VO;
using System;

public class VideoPager : SwipeReciever
{
    public VideoPager()
    {
        CurrentPage = 0;
    }

    [SerializeField]
    private UiGroupAnimator uiGroupAnimatorLayoutA;

    [SerializeField]
    private UiGroupAnimator uiGroupAnimatorLayoutB;

    [SerializeField]
    private GameObject viewObjectPrefab;

    [SerializeField]
    private GameObject nextButton;

    [SerializeField]
    private GameObject lastButton;

    [SerializeField]
    private GameObject pageIndicatorGroup;

    [SerializeField]
    private GameObject pageIndicatorPrefab;

    [SerializeField]
    private Sprite pageIndicatorOn;

    [SerializeField]
    private Sprite pageIndicatorOff;

    [SerializeField]
    private lanroLia_SwipeToSelect assignSwipeControl;

    [SerializeField]
    private bool EnableScrolling = true;

    /// <summary>
    /// Filled only by loadData. DataLength and all page logic read it, so loadData must run before
    /// any page is shown.
    /// </summary>
    [NonSerialized]
    private List<BaseVO> dataList;

    private int DataLength
    {
        get
        {
            return dataList.Count;
        }
    }

    // number of pages
    private int PageCount
    {
        get
        {
            // Rounds up so a partial page still counts. For example, 7 entries give ceil(7/3) = 3
            // pages, and 0 entries give 0 pages.
            return Mathf.CeilToInt((float)DataLength / EntriesPerPage);
        }
    }

    private int NextPageIndex
    {
        // Wraps past the last page to 0; with 3 pages, page 2 is followed by page 0.
        get
        {
            int nextPage = CurrentPage + 1;
            if (nextPage >= PageCount)
            {
                nextPage = 0;
            }

            return nextPage;
        }
    }

    private int PrevPageIndex
    {
        // Wraps below 0 to the last page; with 3 pages, the page before 0 is page 2. With no data
        // this yields -1.
        get
        {
            int prevPage = CurrentPage - 1;
            if (prevPage < 0)
            {
                prevPage = PageCount - 1;
            }

            return prevPage;
        }
    }

    // Current page index
    public int CurrentPage { get; private set; }

    public const int EntriesPerPage = 3;
    public const float PaginationDuration = 0.25f;

    #region Swiping methods

    private bool isTrackingTouches;
    private Vector2 initialTouchPos;
    private Vector2 previousTouchPos;
    private float previousTouchTimestamp;
    private Vector2 overallVelocity;
    private const float kClickThreshold = 0.125f;

    #endregion

    private bool isInited;
    private Coroutine paginCoroutine;
    /// <summary>
    /// Set while PagingAsync runs, so NextPage and LastPage ignore clicks until the current
    /// transition has finished.
    /// </summary>
    private bool coroutineBreak;
    private bool multipleVideoPages;

    /// <summary>
    /// After showPageImmediate toggles it, a false value means group A holds the current page and a
    /// true value means group B does. PagingAsync and the swipe methods rely on that mapping.
    /// </summary>
    private bool useAlternateLayout = true;     // Don't change this!

    public Transform ActiveGroupLayout { get; private set; }

    /// <summary>
    /// Returns the group that is not showing the current page.
    /// </summary>
    public Transform InActiveGroupLayout
    {
        get
        {
            return useAlternateLayout ? uiGroupAnimatorLayoutA.transform : uiGroupAnimatorLayoutB.transform;
        }
    }

	public void init()
	{
	}

	/// <summary>
	/// Builds the next page into the other group immediately; the toggle inside showPageImmediate
	/// makes PagingAsync treat that group as incoming and the old one as outgoing.
	/// </summary>
	public void NextPage()
	{
		if (coroutineBreak) { return; }

		if (paginCoroutine != null)
		{
			StopCoroutine(paginCoroutine);
		}

		showPageImmediate(NextPageIndex);
        paginCoroutine = StartCoroutine(PagingAsync(true));
	}

	public void LastPage()
	{
		if (coroutineBreak) { return; }

		if (paginCoroutine != null)
		{
			StopCoroutine(paginCoroutine);
		}

		showPageImmediate(PrevPageIndex);
        paginCoroutine = StartCoroutine(PagingAsync(false));
	}

    /// <summary>
    /// Replaces dataList but leaves CurrentPage as it was. A contentID of -1 lists every product;
    /// any other value keeps only products in that category. Tickets are filtered by coaster
    /// against the same contentID.
    /// </summary>
    public void loadData()
    {
        Debug.Log("VideoPager load new data  for " + DataTransferController.Instance.nextView);
        switch (DataTransferController.Instance.nextView)
        {
            case MenuSwitcher.Screen.CategorySelection:
                this.dataList = EvtelioGame.Instance.ServiceProxy.AvailableCategories.ConvertAll(x => (BaseVO)x);
                break;
            case MenuSwitcher.Screen.VoucherSelection:
                this.dataList = VoucherSetup.Instance.AvailableVouchers.ConvertAll(x => (BaseVO)x);
                break;
            case MenuSwitcher.Screen.VideoSelection:
                if (DataTransferController.Instance.contentID != -1)
                {
                    this.dataList = VideoSetup.Instance.CurrentProducts.Where(x => x.Categories.Contains(DataTransferController.Instance.contentID)).ToList().ConvertAll(x => (BaseVO)x);
                }
                else
                {
                    this.dataList = VideoSetup.Instance.CurrentProducts.ConvertAll(x => (BaseVO)x);
                }
                break;
            case MenuSwitcher.Screen.CoasterSelection:
                this.dataList = EvtelioGame.Instance.ServiceProxy.AvailableCoasters.ConvertAll(x => (BaseVO)x);
                break;
            case MenuSwitcher.Screen.TicketSelection:
                this.dataList = EvtelioGame.Instance.ServiceProxy.AvailableTickets.Where(x => x.Coaster ==  DataTransferController.Instance.contentID).ToList().ConvertAll(x => (BaseVO)x);
                break;
            default:
                this.dataList = new List<BaseVO>();
                break;
        }
    }

    public void ShowPageImmediate(bool dontAlternate = false)
    {
        ShowPageImmediate(CurrentPage, dontAlternate);
    }

    /// <summary>
    /// Activates the group that showPageImmediate will fill and hides the other, with no animation.
    /// With dontAlternate the layout flag is not toggled, so the page is rebuilt into the group
    /// picked from the flag as it stands.
    /// </summary>
    public void ShowPageImmediate(int pageIndex, bool dontAlternate = false)
    {
        bool willUseA = dontAlternate ? !useAlternateLayout : useAlternateLayout;

        UiGroupAnimator group = willUseA ? uiGroupAnimatorLayoutA : uiGroupAnimatorLayoutB;
        UiGroupAnimator groupHide = !willUseA ? uiGroupAnimatorLayoutA : uiGroupAnimatorLayoutB;

        group.gameObject.SetActive(true);

        showPageImmediate(pageIndex, dontAlternate);

        groupHide.gameObject.SetActive(false);        
    }

    /// <summary>
    /// Toggles the layout, then picks the group, normalises the index, updates the indicator,
    /// clears and refills the group. The group must be chosen after the toggle so it matches what
    /// PagingAsync reads.
    /// </summary>
    private void showPageImmediate(int pageIndex, bool dontAlternate = false)
	{
		if (!isInited)
		{
			init();
			isInited = true;
		}

        if (!dontAlternate)
            useAlternateLayout = !useAlternateLayout;

        bool willUseA = !useAlternateLayout;

        // Page buttons, indicators and swipe control are only enabled when there are more than
        // three entries.
        multipleVideoPages = DataLength > EntriesPerPage;
        nextButton.SetActive(multipleVideoPages);
        lastButton.SetActive(multipleVideoPages);
        pageIndicatorGroup.SetActive(multipleVideoPages);
        assignSwipeControl.enabled = multipleVideoPages;

        UiGroupAnimator group = willUseA ? uiGroupAnimatorLayoutA : uiGroupAnimatorLayoutB;

        ActiveGroupLayout = group.transform;

        // Both groups are recentred because a paging animation can leave them offset.
        uiGroupAnimatorLayoutA.GetComponent<RectTransform>().localPosition = Vector3.zero;
        uiGroupAnimatorLayoutB.GetComponent<RectTransform>().localPosition = Vector3.zero;

        // && binds before ||. With 3 pages, index -1 becomes 2, and index 3 becomes 2 when coming
        // from page 0 but 0 from any other page.
        if (CurrentPage == 0 && pageIndex == PageCount || pageIndex < 0)
        {
            pageIndex = PageCount - 1;
        }
        else if (pageIndex >= PageCount)
        {
            pageIndex = 0;
        }

        // update current page index
        CurrentPage = pageIndex;
        // update bottom pagination indicator
        UpdatePaginationIndicator(pageIndex);

        // clear previous elements
        clearGrid(group.transform);

        // preload data of this page
        PreloadPageByIndex(group.transform, pageIndex);

        group.ReAssignChildren();
    }

    /// <summary>
    /// Every instantiated prefab must carry a BaseViewObject and a lanroLia_VideoObjectClick;
    /// otherwise an exception is thrown. Clicks are routed to the ViewController on this same
    /// GameObject.
    /// </summary>
    protected GameObject createViewByData(BaseVO data)
	{
        var viewObject = Instantiate(viewObjectPrefab);

		var viewObjectScript = viewObject.GetComponent<BaseViewObject>();
		if (viewObjectScript == null)
		{
			throw new MissingComponentException("This ViewObject, which was instantiated, does not contain a BaseViewObject!(" + data.GetType() + ")");
		}

		viewObjectScript.Data = data;

		var listener = viewObject.GetComponent<lanroLia_VideoObjectClick>();

		if (listener == null)
		{
			throw new NullReferenceException("No lanroLia_VideoObjectClick found on this GameObject. Click dosen't work!");
		}

		listener.assignSwipeControl = assignSwipeControl;
		listener.videoInfo = data;

		listener.OnViewObjClick = base.GetComponent<ViewController>().OnViewObjClick;

		return viewObject;
	}

    // remove old elements from grid
	private void clearGrid(Transform grid)
	{
		for (int i = 0; i < grid.childCount; i++)
		{
			var viewObject = grid.GetChild(i).gameObject;
			viewObject.SetActive(false);
			GameObject.Destroy(viewObject);
		}
	}       

    #region Animations
    /// <summary>
    /// Moves the outgoing group 150 units toward the direction of travel while fading it out, and
    /// brings the incoming group in from the opposite side while fading it in. With correction 0.01
    /// the distance is 1.5. startPercentage lets a swipe continue from its current point.
    /// </summary>
    public IEnumerator PagingAsync(bool directionToNext, float startPercentage = 0)
    {
        coroutineBreak = true;

		float correction = lanroLia_CameraManager.CurrentDeviceUSED == lanroLia_CameraManager.SupportedCameraTypes.MonoScreenCamera
			? 1.0f 
			: 0.01f;

        var dummyAnimation = new UiGroupAnimator.AnimationInfomation();
        dummyAnimation.UseLocalPosition = true;
        dummyAnimation.StartPosition = Vector3.zero;
        dummyAnimation.GoalPosition = Vector3.zero - new Vector3((directionToNext ? 1 : -1) * 150 * correction, 0, 0);
        dummyAnimation.StartScale = Vector3.one;
        dummyAnimation.GoalScale = Vector3.one;
        dummyAnimation.StartAlpha = 1.0f;
        dummyAnimation.GoalAlpha = 0.0f;
        dummyAnimation.Seconds = PaginationDuration;

        var currentAnimation = new UiGroupAnimator.AnimationInfomation();
        currentAnimation.UseLocalPosition = true;
        currentAnimation.StartPosition = Vector3.zero + new Vector3((directionToNext ? 1 : -1) * 150 * correction, 0, 0);
        currentAnimation.GoalPosition = Vector3.zero;
        currentAnimation.StartScale = Vector3.one;
        currentAnimation.GoalScale = Vector3.one;
        currentAnimation.StartAlpha = 0.0f;
        currentAnimation.GoalAlpha = 1.0f;
        currentAnimation.Seconds = PaginationDuration;

        // Same mapping as showPageImmediate, so the group just filled is animated in.
        bool usingA = !useAlternateLayout;
        UiGroupAnimator activeAnimator = usingA ? uiGroupAnimatorLayoutA : uiGroupAnimatorLayoutB;
        UiGroupAnimator lastActiveAnimator = !usingA ? uiGroupAnimatorLayoutA : uiGroupAnimatorLayoutB;
        activeAnimator.gameObject.SetActive(true);
        StartCoroutine(lastActiveAnimator.AnimateAsync(dummyAnimation, startPercentage));

        // Only the incoming animation is awaited. The outgoing one runs alongside it for the same
        // PaginationDuration, and its group is hidden afterwards.
        yield return activeAnimator.AnimateAsync(currentAnimation, startPercentage);
        lastActiveAnimator.gameObject.SetActive(false);
        coroutineBreak = false;
    }
    #endregion

    #region Pagination indicator

    private void UpdatePaginationIndicator(int currentPageIndex)
    {
        // Rebuilds every indicator on each call, one per page.
        foreach (Transform childObject in pageIndicatorGroup.transform)
        {
            GameObject.Destroy(childObject.gameObject);
        }

        for (int i = 0; i < PageCount; i++)
        {
            var pageIdInstance = Instantiate(pageIndicatorPrefab, pageIndicatorGroup.transform);

            // We don't want the page indicator to be scaled according to our canvas scaling
            pageIdInstance.transform.localScale = Vector3.one;

            pageIdInstance.transform.localPosition = Vector3.zero;

            // Only the current page's indicator gets the On sprite; the others keep the prefab's
            // sprite.
            if (i == currentPageIndex)
            {
                pageIdInstance.GetComponent<Image>().sprite = pageIndicatorOn;
            }
        }

        // Forces the layout group to place the newly instantiated indicators.
        LayoutRebuilder.MarkLayoutForRebuild(pageIndicatorGroup.transform as RectTransform);
    }
    #endregion


    bool nextDirection = false;
    /// <summary>
    /// startIndex is the page when the swipe began, newIndex is the target page, and dynamicIndex
    /// is the page the indicator shows. dynamicIndex decides at EndSwipe whether the swipe commits.
    /// </summary>
    int startIndex, newIndex, dynamicIndex;
    bool initSwipe = false;

    /// <summary>
    /// Captures the group showing the current page as activeAnimator and the other group as
    /// lastActiveAnimator, reversing the roles these names have in PagingAsync.
    /// </summary>
    public override void InitSwipe()
    {
        startIndex = CurrentPage;
        dynamicIndex = startIndex;
        newIndex = CurrentPage;        
        bool willUseA = !useAlternateLayout;

        activeAnimator = willUseA ? uiGroupAnimatorLayoutA : uiGroupAnimatorLayoutB;
        lastActiveAnimator = !willUseA ? uiGroupAnimatorLayoutA : uiGroupAnimatorLayoutB;

        initSwipe = false;
    }

    private UiGroupAnimator activeAnimator, lastActiveAnimator;

    /// <summary>
    /// The first move fixes the direction from the sign of progress and builds the target page into
    /// the inactive group. Later moves only drive both animations by hand.
    /// </summary>
    public override void SwipeMove(float progress)
    {
        // first swipe move, load new items from possible next or last page
        if (!initSwipe)
        {            
            nextDirection = progress >= 0;
            newIndex = nextDirection ? NextPageIndex : PrevPageIndex;

            bool willUseA =  useAlternateLayout;

            UiGroupAnimator group = willUseA ? uiGroupAnimatorLayoutA : uiGroupAnimatorLayoutB;

            ActiveGroupLayout = group.transform;

            // clear previous elements
            clearGrid(group.transform);

            // preload data of this page
            PreloadPageByIndex(group.transform, newIndex);
            group.ReAssignChildren();
            initSwipe = true;
        }

        progress = CleanProgress(progress);

		// This check uses Oculus instead of MonoScreenCamera as in PagingAsync, so the two
		// offsets can differ on some devices.
		float correction = lanroLia_CameraManager.CurrentDeviceUSED != lanroLia_CameraManager.SupportedCameraTypes.Oculus 
			? 1.0f 
			: 0.01f;

        var dummyAnimation = new UiGroupAnimator.AnimationInfomation();
        dummyAnimation.UseLocalPosition = true;
        dummyAnimation.StartPosition = Vector3.zero;
        dummyAnimation.GoalPosition = Vector3.zero - new Vector3((nextDirection ? 1 : -1) * 150 * correction, 0, 0);
        dummyAnimation.StartScale = Vector3.one;
        dummyAnimation.GoalScale = Vector3.one;
        dummyAnimation.StartAlpha = 1.0f;
        dummyAnimation.GoalAlpha = 0.0f;
        dummyAnimation.Seconds = PaginationDuration;

        var currentAnimation = new UiGroupAnimator.AnimationInfomation();
        currentAnimation.UseLocalPosition = true;
        currentAnimation.StartPosition = Vector3.zero + new Vector3((nextDirection ? 1 : -1) * 150 * correction, 0, 0);
        currentAnimation.GoalPosition = Vector3.zero;
        currentAnimation.StartScale = Vector3.one;
        currentAnimation.GoalScale = Vector3.one;
        currentAnimation.StartAlpha = 0.0f;
        currentAnimation.GoalAlpha = 1.0f;
        currentAnimation.Seconds = PaginationDuration;
               
        // The group holding the target page fades in, while the current page fades out with the
        // same progress value.
        lastActiveAnimator.AnimateManual(currentAnimation, progress);        
        activeAnimator.AnimateManual(dummyAnimation, progress);

        // The gap between 0.5 and 0.3 keeps the indicator from flickering. After reaching 0.6 the
        // target stays shown at 0.4, and it only reverts once progress falls to 0.3 or below.
        if (Mathf.Abs(progress) >= 0.5f && dynamicIndex != newIndex)
        {
            dynamicIndex = newIndex;
            UpdatePaginationIndicator(dynamicIndex);
        }
        else if (Mathf.Abs(progress) <= 0.3f && dynamicIndex != startIndex)
        {
            dynamicIndex = startIndex;
            UpdatePaginationIndicator(dynamicIndex);
        }
    }

    /// <summary>
    /// If the indicator reached the target, the swipe commits: the page is updated, the layout flag
    /// is toggled so PagingAsync treats the preview group as incoming, and the animation resumes at
    /// the current progress. Otherwise the animation plays in reverse from 1 - progress; for
    /// example, 0.2 starts at 0.8. A progress of 0 starts no animation.
    /// </summary>
    public override void EndSwipe(float progress)
    {
        progress = CleanProgress(progress);
        if (progress != 0)
        {           
            if (paginCoroutine != null)
            {
                StopCoroutine(paginCoroutine);
            }

            bool goToNewPage = dynamicIndex == newIndex;
            if (goToNewPage)
            {
                CurrentPage = dynamicIndex;
                useAlternateLayout = !useAlternateLayout;
                paginCoroutine = StartCoroutine(PagingAsync(nextDirection, progress));
            }
            else
            {
                paginCoroutine = StartCoroutine(PagingAsync(!nextDirection, 1 - progress));
            }
        }
        // Reset so the next swipe's first SwipeMove rebuilds its preview page.
        initSwipe = false;
    }

    /// <summary>
    /// Keeps only movement in the direction chosen at swipe start, as a magnitude from 0 to 1.
    /// Going forward, -0.2 becomes 0; going backward, -1.4 becomes 1.
    /// </summary>
    private float CleanProgress(float progress)
    {
        if (nextDirection)
        {
            if (progress > 0)
            {
                progress = Mathf.Clamp01(progress);
            }
            else
            {
                progress = 0;
            }
        }
        else
        {
            if (progress < 0)
            {
                progress = Mathf.Clamp01(Mathf.Abs(progress));
            }
            else
            {
                progress = 0;
            }
        }
        return progress;
    }

    private void PreloadPageByIndex(Transform parentContainerTransform, int page)
    {
        // Page 1 covers entries 3 to 5. With 7 entries, page 2 builds only entry 6, and a negative
        // page starts at entry 0.
        int startIndex = Mathf.Max(0, page * EntriesPerPage);

        for (int i = startIndex; i < startIndex + EntriesPerPage && i < DataLength; i++)
        {
			var viewObject = createViewByData(dataList[i]);
            viewObject.transform.SetParent(parentContainerTransform);
            viewObject.transform.localPosition = Vector3.zero;
            viewObject.transform.localScale = Vector3.one;
        }
    }
}
