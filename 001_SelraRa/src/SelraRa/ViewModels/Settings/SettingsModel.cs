/*
 * Models a grouped settings list for binding and picks the row template for each entry. A
 * SettingsGroupViewModel holds a name, a title and a list of SettingsGroupItemViewModel rows. When
 * the list is shown, the selector reads each row's Template string to choose one of three
 * DataTemplates. Every property setter goes through SetProperty, so bound views are notified when
 * a value changes.
 */
using MvvmHelpers;
using System.Collections.Generic;
using Xamarin.Forms;

namespace SelraRa.ViewModels.Settings
{
    public class SettingsGroupItemDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ButtonTemplate { get; set; }
        public DataTemplate UserLoggedInTemplate { get; set; }
        public DataTemplate UserNotLoggedInTemplate { get; set; }
        /// <summary>
        /// The item is cast without a type check, so any other item type throws
        /// InvalidCastException. The match is an exact, case-sensitive string comparison:
        /// "subscription_signout" gets UserLoggedInTemplate and "subscription_signin" gets
        /// UserNotLoggedInTemplate. Anything else, including a null Template, falls back to
        /// ButtonTemplate.
        /// </summary>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            var itemModel = (SettingsGroupItemViewModel)item;
            if (itemModel.Template == "subscription_signout") 
            {
                return UserLoggedInTemplate;
            }
            if (itemModel.Template == "subscription_signin") 
            {
                return UserNotLoggedInTemplate;
            }
            return ButtonTemplate;
        }
    }

    public class SettingsGroupItemViewModel : BaseViewModel 
    {
        private string template;
        public string Template
        {
            get => this.template;
            set => SetProperty(ref this.template, value);
        }
        private string type;
        public string Type
        {
            get => this.type;
            set => SetProperty(ref this.type, value);
        }
        private string itemTitle;
        public string ItemTitle
        {
            get => this.itemTitle;
            set => SetProperty(ref this.itemTitle, value);
        }
        private string html;
        public string Html
        {
            get => this.html;
            set => SetProperty(ref this.html, value);
        }
        private string url;
        public string Url
        {
            get => this.url;
            set => SetProperty(ref this.url, value);
        }
        private string details;
        public string Details
        {
            get => this.details;
            set => SetProperty(ref this.details, value);
        }
    }

    public class SettingsGroupViewModel : BaseViewModel
    {
        private string groupName;
        public string GroupName
        {
            get => this.groupName;
            set => SetProperty(ref this.groupName, value);
        }
        private string groupTitle;
        public string GroupTitle
        {
            get => this.groupTitle;
            set => SetProperty(ref this.groupTitle, value);
        }
        /// <summary>
        /// Items is a plain List, so only assigning a new list raises a change notification; adding
        /// or removing rows in place does not.
        /// </summary>
        private List<SettingsGroupItemViewModel> items;
        public List<SettingsGroupItemViewModel> Items
        {
            get => this.items;
            set => SetProperty(ref this.items, value);
        }
    }
}
