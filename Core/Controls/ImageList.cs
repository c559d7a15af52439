/*
 * Shows a drop-down of the files in one folder above a 150-pixel preview image, and swaps the
 * preview without a full postback. The list's onchange script sends the selected value through an
 * ASP.NET client callback, RaiseCallbackEvent selects the matching item, GetCallbackResult returns
 * that file's URL, and the registered ImageList_ReceiveData script assigns it to the image.
 * FolderID must be set before child controls are created, because CreateChildControls reads it
 * once to choose the list's data source; the items themselves are filled only when DataBind runs.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

using WelriNo.Core.Utils;
using WelriNo.Process;

namespace WelriNo.Core.Controls
{
    public class ImageList : WebControl, ICallbackEventHandler, INamingContainer
    {
        private Guid _folderID;
        private Image _image;
        private DropDownList _list;


        

        public Guid FolderID
        {
            get { return _folderID; }
            set { _folderID = value; }
        }

        // Override the base class's TagKey property so that the WebControl's
        // markup is rendered within a <div> element
        protected override HtmlTextWriterTag TagKey
        {
            get { return HtmlTextWriterTag.Div; }
        }

        /// <summary>
        /// Forcing child creation here means any access to Controls, from the page or from this
        /// class, builds the list and the image first.
        /// </summary>
        public override ControlCollection Controls
        {
            get
            {
                EnsureChildControls();

                return base.Controls;
            }
        }
        

        public override void DataBind()
        {
            EnsureChildControls();
            base.DataBind();
        }

        protected override void OnInit(EventArgs e)
        {
            // Inject client-side script to initiate callback and to process results
            if (!Page.ClientScript.IsClientScriptBlockRegistered(typeof(ImageList), "ImageList_ReceiveData"))
            {

                // The script block is registered once per page under this type and key, so several
                // ImageList controls share one copy. ImageList_ReceiveData treats the callback
                // context as the image's element ID, and GetSelectedListBoxItem returns the value
                // of the selected option.
                Page.ClientScript.RegisterClientScriptBlock(typeof(ImageList), "ImageList_ReceiveData", @"function ImageList_ReceiveData(rvalue, context)
{
    var img = document.getElementById(context);
    img.src = rvalue;
}

function GetSelectedListBoxItem(id)
{
	var listbox = document.getElementById(id);
	return listbox.options[listbox.selectedIndex].value;
}
", true);
            }


            
            base.OnInit(e);

        }

        protected override void CreateChildControls()
        {
            _list = new DropDownList();
            _image = new Image();

            _list.ID = "imageList";
            _image.ID = "previewImage";

            Controls.Add(_list);
            Controls.Add(new LiteralControl("<br/>"));
            Controls.Add(_image);


            _list.DataSource = FileResourceController.GetFilesByFolder(_folderID);

            // The callback argument is the list's current value as read in the browser, and the
            // context is the image's client ID wrapped in quotes so it reaches
            // ImageList_ReceiveData as a string literal.
            _list.Attributes.Add("onchange",
                                 Page.ClientScript.GetCallbackEventReference(this,
                                                                             "GetSelectedListBoxItem('" + _list.ClientID +
                                                                             "')", "ImageList_ReceiveData",
                                                                             "'" + _image.ClientID + "'"));
            _list.DataValueField = "ID";
            _list.DataTextField = "Filename";

            _image.Width = Unit.Pixel(150);

            _image.DataBinding += new EventHandler(_image_DataBinding);
            
            
            ChildControlsCreated = true;
        }

        /// <summary>
        /// Sets the initial preview when the control is data bound, so the image matches whatever
        /// item is selected at that point; with no selected value the image URL is left as it was.
        /// </summary>
        private void _image_DataBinding(object sender, System.EventArgs e)
        {
            if (!String.IsNullOrEmpty(_list.SelectedValue))
            {
                _image.ImageUrl = ResourceManager.GetResourceClientHyperlink(new Guid(_list.SelectedValue));
            }
        }


        #region ICallbackEventHandler Members

        /// <summary>
        /// Returns null when no item is selected; otherwise returns the hyperlink built from the
        /// selected value parsed as a GUID.
        /// </summary>
        public string GetCallbackResult()
        {
            string callbackResult = null;
            if (! String.IsNullOrEmpty(_list.SelectedValue))
            {
                callbackResult = ResourceManager.GetResourceClientHyperlink(new Guid(_list.SelectedValue));
            }
            return callbackResult;
        }

        /// <summary>
        /// In a callback this runs before GetCallbackResult, so the item marked here is the one
        /// whose URL is returned.
        /// </summary>
        public void RaiseCallbackEvent(string eventArgument)
        {
            _list.Items.FindByValue(eventArgument).Selected = true;
        }

        #endregion
    }
}
