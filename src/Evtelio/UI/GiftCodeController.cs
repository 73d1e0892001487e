/*
 * Redeems a gift code. The send button posts the entered code and the device's user id as a coupon
 * request. The response handler turns each reward into a voucher for a known ticket or bonus
 * content for a known product, collects their titles, and picks a popup message and an analytics
 * event by coupon status. isRequestRunning blocks a second send while one is pending, and the
 * title fields are reset on every send so the popup lists only the current rewards.
 */
using System;
using System.Linq;
using Evtelio.Purchase;
using Evtelio.Services.Requests;
using Services.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Evtelio.UI
{
    public class GiftCodeController : ViewController
    {
        [SerializeField]
        private InputField inputField;

        [SerializeField]
        private Button sendButton;

        /// <summary>
        /// Comma-joined titles of rewards added in the current redemption; null while none were
        /// added.
        /// </summary>
        private string claimedTicketTitles;
        private string claimedVideoTitles;

        private bool isRequestRunning;

        public void Start()
        {
            if (inputField == null)
            {
                throw new MissingFieldException("GiftCodeController", "inputField");
            }

            if (sendButton == null)
            {
                throw new MissingFieldException("GiftCodeController", "sendButton");
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            // Each visit starts with an empty field and a disabled button, which
            // OnInputTextChanged enables again once text is entered.
            this.inputField.text = string.Empty;
            this.sendButton.interactable = false;
        }

        public void OnSendClicked()
        {
            // The button is disabled before the guard, so even a rejected click leaves it off
            // until the text changes or the popup is dismissed.
            this.sendButton.interactable = false;

            if (inputField.text.Length < 1 || isRequestRunning)
                return;

            isRequestRunning = true;

            this.claimedTicketTitles = null;
            this.claimedVideoTitles = null;

            // The offline check comes after the flag is set, so it is cleared again before
            // returning, and no request is started.
            if (Evtelio.Utils.NetworkHelper.IsOffline())
            {
                isRequestRunning = false;
                MenuSwitcher.Instance.ShowOKPopupDialog(LocalizationSupport.GetString("warningHead"), LocalizationSupport.GetString("internetStateDesc"), () => { }, PopupDialog.BackgroundImgType.Transparent);
                return;
            }

            var codePostRequest = new CouponPostRequest(global::Services.Requests.TargetEnvironment.Production)
            {
                CouponCode = inputField.text,
                UserIdentifier = EvtelioGame.Instance.UniqueUserDiviceId
            };
            codePostRequest.OnRequestFinishedHandler += response =>
            {
                // Every answer ends the request; an invalid or missing one leaves the button
                // disabled until the code is edited.
                this.isRequestRunning = false;
                if (response != null && response.Model != null && response.Model.IsValid())
                {
                    CouponVO coupon = response.Model.Response;

                    string messageText = string.Empty;

                    // Rewards are applied only when Success is set, but the status message below
                    // is chosen either way.
                    if (coupon.Success)
                    {
                        foreach (var contentIdentifier in coupon.Rewards)
                        {
                            switch (contentIdentifier.Type)
                            {
                                case CouponRewardVO.ContentType.Ticket:
                                    int ticketId = contentIdentifier.ContentId;
                                    // The ticket voucher's code argument is the current UTC tick
                                    // count cast to int, turned into a string.
                                    int unixTimeStampUserVoucher = (int)DateTime.UtcNow.Ticks;
                                    this.AddTicketFromGift(ticketId, unixTimeStampUserVoucher.ToString());
                                    break;
                                case CouponRewardVO.ContentType.Video:
                                    int videoId = contentIdentifier.ContentId;
                                    this.AddVideoFromGift(videoId);
                                    break;
                                // Any other content type throws inside the handler, after
                                // isRequestRunning was cleared and before any popup is shown.
                                default:
                                    throw new NotImplementedException("The haendling of the given CouponRewardVO.ContentType '" + contentIdentifier.Type +
                                                                      "' are defined.");
                            }
                        }
                    }

                    switch (coupon.Status)
                    {
                        case CouponVO.StatusType.Accepted:
                            // For example, one video and two tickets give giftCodeDesc, a blank
                            // line, the video line, then the ticket line with both titles
                            // comma-joined.
                            messageText = LocalizationSupport.GetString("giftCodeDesc") + "\n";

                            if (!string.IsNullOrEmpty(this.claimedVideoTitles))
                            {
                                messageText += "\n" + string.Format(LocalizationSupport.GetString("giftCodeDescVideo"), this.claimedVideoTitles);
                            }

                            if (!string.IsNullOrEmpty(this.claimedTicketTitles))
                            {
                                messageText += "\n" + string.Format(LocalizationSupport.GetString("giftCodeDescTicket"), this.claimedTicketTitles);
                            }
                            // Analytics events receive the field's text as read when the response
                            // arrives.
                            Evtelio.Services.GoogleAnalytics.Event.GiftCodeClaimAccepted(inputField.text);
                            break;
                        case CouponVO.StatusType.Claimed:
                            messageText = LocalizationSupport.GetString("giftCodeClaimed");
                            Evtelio.Services.GoogleAnalytics.Event.GiftCodeClaimAlreadyClaimed(inputField.text);
                            break;
                        case CouponVO.StatusType.Expired:
                            messageText = LocalizationSupport.GetString("giftCodeExpired");
                            Evtelio.Services.GoogleAnalytics.Event.GiftCodeClaimExpired(inputField.text);
                            break;
                        case CouponVO.StatusType.MissingCode:
                            messageText = LocalizationSupport.GetString("giftCodeMissing");
                            Evtelio.Services.GoogleAnalytics.Event.GiftCodeClaimMissing(inputField.text);
                            break;
                        default:
                            // An unlisted status throws, so no popup appears for it.
                            throw new NotImplementedException("The haendling of the given CouponRewardVO.ContentType '" + coupon.Status +
                                                              "' are defined.");
                    }

                    MenuSwitcher.Instance.ShowOKPopupDialog(LocalizationSupport.GetString("giftCodeHead"), messageText, delegate
                        {
                            sendButton.interactable = true;
                            // MissingCode keeps this screen open with the entered text in place;
                            // every other status goes back.
                            if (coupon.Status != CouponVO.StatusType.MissingCode)
                            {
                                this.OnBackButtonClicked();
                            }
                        }, PopupDialog.BackgroundImgType.Opaque);
                }
            };
            EvtelioGame.Instance.ServiceProxy.Client.StartRequest(codePostRequest);
        }

        private void AddTicketFromGift(int contentId, string couponCode)
        {
            // A ticket id that is not among the available tickets is skipped and adds no title.
            var targetTicketVo = EvtelioGame.Instance.ServiceProxy.AvailableTickets.FirstOrDefault(x => x.Id == contentId);
            if (targetTicketVo == null)
            {
                return;
            }

            VoucherSetup.Instance.CreateVoucherFromTicket(targetTicketVo, couponCode, Store.GiftCode);
            // Titles accumulate without empty entries: after ticket A the value is A, and after
            // ticket B it becomes A,B.
            this.claimedTicketTitles = string.Join(",", new[] { this.claimedTicketTitles, targetTicketVo.Title }.Where(s => !string.IsNullOrEmpty(s))
                                                                .ToArray());
        }

        private void AddVideoFromGift(int contentId)
        {
            var targetProduct = EvtelioGame.Instance.ServiceProxy.AllAvailableProducts.FirstOrDefault(x => x.Id == contentId);
            if (targetProduct != null)
            {
                // A product without a store identifier is treated like a missing one, so it adds
                // no bonus content and no title.
                var storeIdentifier = DataVOUtils.GetStoreIdentifierFromProduct(targetProduct);
                if (storeIdentifier != null)
                {
                    EvtelioGame.Instance.Purchaser.addBonusContent(storeIdentifier);
                    this.claimedVideoTitles = string.Join(",", new[] { this.claimedVideoTitles, targetProduct.Title }.Where(s => !string.IsNullOrEmpty(s))
                                                                  .ToArray());
                }
            }
        }

        public void OnInputTextChanged()
        {
            // Any non-empty text enables sending; an empty field disables it.
            this.sendButton.interactable = (inputField.text.Length > 0);
        }
    }
}
