/*
 * Fills a coaster list entry from a CoasterVO. Awake looks up an optional click component and
 * fails fast when either serialized UI reference is unassigned. Each data change loads the coaster
 * image, resolves the park title from the service proxy's available parks and hands the coaster to
 * the click component, to which a swipe control can also be passed.
 */
using System;
using System.Linq;
using Services.VO;
using UnityEngine;
using UnityEngine.UI;
using Services;

namespace Evtelio.UI
{
    /// <summary>
    /// Component for evtelio coasters.
    /// Handles the coaster selection. Assigns the data and caches the components.
    /// </summary>
    public class CoasterViewObjectComponent : BaseViewObject
    {
        [SerializeField]
        private Image contentImg;

        [SerializeField]
        private Text parkTitle;

        [NonSerialized]
        private lanroLia_VideoObjectClick videoObjClick;

        public void Awake()
        {
            // The click component may be absent; each later use checks it for null, so data
            // changes and swipe assignments then skip it.
            videoObjClick = GetComponent<lanroLia_VideoObjectClick>();
            if (contentImg == null)
            {
                throw new NullReferenceException("Content Img property is empty. Please drag the content image to the " + GetType() + " prefab.");
            }

            if (parkTitle == null)
            {
                throw new NullReferenceException("Park Title Txt property is empty. Please drag the user title text to the " + GetType() + " prefab.");
            }
        }

        protected override void OnDataChanged()
        {
            // Data that is not a CoasterVO leaves the image, title and click target unchanged.
            var coaster = this.TryGetDataAs<CoasterVO>();

            if (coaster == null)
            {
                return;
            }

            ImageLoader.GetImage(coaster.ImageUrl, result =>
                                 contentImg.sprite = result.AsSprite());

            // A coaster whose park id matches no available park gets an empty park title.
            ParkVO park = EvtelioGame.Instance.ServiceProxy.AvailableParks.Where(x => x.Id == coaster.Park).FirstOrDefault();
            parkTitle.text = park != null ? park.Title : string.Empty;

            if (videoObjClick != null)
            {
                videoObjClick.videoInfo = coaster;
            }
        }

        public void AssignSwipeControl(lanroLia_SwipeToSelect swipControl)
        {
            if (videoObjClick != null)
            {
                videoObjClick.assignSwipeControl = swipControl;
            }
        }
    }
}
