/*
 * Defines the data objects of a portal: pages, skins, containers, modules, file resources and
 * folders, action panels, security tokens and security rules. Most of them derive from
 * BusinessObject, which carries a Guid Timestamp that the data constructors pass through to the
 * base. Portal holds the only real logic. Assigning its flat Pages list groups the pages by
 * ParentID and links them into a tree under one root page, and FindPageByID then walks that tree
 * through Page.FindChildByID. Several list properties are created on first read, so callers can
 * add to them without a null check.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace WelriNo.Schema
{
    /// <summary>
    /// Pairs a Guid with a list of rules. The only constructor takes a non-nullable Guid and there
    /// is no setter, so TokenID is never null on a constructed instance despite its nullable type.
    /// </summary>
    [Serializable]
    public class SecurityToken
    {
        private Guid? _token = null;
        public Guid? TokenID
        {
            get
            {
                return _token;
            }
        }
        private List<SecurityRule> _rules = null;
        public List<SecurityRule> Rules
        {
            get
            {
                // Created on first read, so Rules never returns null and callers can add to it
                // directly.
                if (_rules == null)
                {
                    _rules = new List<SecurityRule>();
                }
                return _rules;
            }
        }
        public SecurityToken(Guid token)
        {
            _token = token;
        }
    }

    /// <summary>
    /// Base for the data objects; the parameterless constructor leaves Timestamp at Guid.Empty,
    /// while the other constructor stores the value supplied by the derived class.
    /// </summary>
    [Serializable]
    public abstract class BusinessObject
    {
        private Guid _timestamp = Guid.Empty;
        public Guid Timestamp
        {
            get
            {
                return _timestamp;
            }
            set
            {
                _timestamp = value;
            }
        }
        public BusinessObject()
        {
        }
        public BusinessObject(Guid timestamp)
        {
            _timestamp = timestamp;
        }
    }

    /// <summary>
    /// Plain holder whose constructor copies every field; SecurityToken may be null, and nothing
    /// here checks it against a SecurityToken object.
    /// </summary>
    public class FileResource : BusinessObject
    {
        private Guid _id;
        private string _filename;
        private string _mimeType;
        private Guid? _securityToken;
        public Guid ID { get { return _id; } set { _id = value; } }
        public string Filename { get { return _filename; } set { _filename = value; } }
        public string MimeType { get { return _mimeType; } set { _mimeType = value; } }
        public Guid? SecurityToken { get { return _securityToken; } set { _securityToken = value; } }
        public FileResource(Guid id, string filename, string mimeType, Guid? securityToken, Guid timestamp)
            : base(timestamp)
        {
            _id = id;
            _filename = filename;
            _mimeType = mimeType;
            _securityToken = securityToken;
        }
    }

    public class Page : BusinessObject
    {
        private int _pageID;
        public int ID
        {
            get
            {
                return _pageID;
            }
            set
            {
                _pageID = value;
            }
        }
        private int? _parentID;
        public int? ParentID
        {
            get
            {
                return _parentID;
            }
            set
            {
                _parentID = value;
            }
        }
        private string _title;
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
            }
        }
        private bool _displayInMenus;
        public bool DisplayInMenus
        {
            get
            {
                return _displayInMenus;
            }
            set
            {
                _displayInMenus = value;
            }
        }
        private bool _hideWhenLoggedIn;
        public bool HideWhenLoggedIn
        {
            get
            {
                return _hideWhenLoggedIn;
            }
            set
            {
                _hideWhenLoggedIn = value;
            }
        }
        private Guid? _securityToken;
        public Guid? SecurityToken
        {
            get
            {
                return _securityToken;
            }
            set
            {
                _securityToken = value;
            }
        }
        private ContainerSettings _container;
        public ContainerSettings Container
        {
            get
            {
                return _container;
            }
            set
            {
                _container = value;
            }
        }
        /// <summary>
        /// Stays null until ChildPages is first read; Portal.FindAndAddChildren fills it when a
        /// page list is assigned to a portal.
        /// </summary>
        private List<Page> _childPages;
        private SkinSettings _skin;
        public SkinSettings Skin
        {
            get
            {
                return _skin;
            }
            set
            {
                _skin = value;
            }
        }
        public List<Page> ChildPages
        {
            get
            {
                if (_childPages == null)
                {
                    _childPages = new List<Page>();
                }
                return _childPages;
            }
        }
        public Page()
        {
        }
        /// <summary>
        /// Container and Skin are not parameters, so they stay null until assigned.
        /// </summary>
        public Page(int id, int? parentID, string title, bool displayInMenus, bool hideWhenLoggedIn, Guid? securityToken, Guid timestamp) 
            : base(timestamp)
        {
            _pageID = id;
            _parentID = parentID;
            _title = title;
            _displayInMenus = displayInMenus;
            _hideWhenLoggedIn = hideWhenLoggedIn;
            _securityToken = securityToken;
        }
        /// <summary>
        /// Depth-first, pre-order search of the descendants only; this page's own ID is never
        /// compared, which is why Portal.FindPageByID checks the root separately. For children [2
        /// with child 4, 3], a search for 4 checks 2, descends into 2 and returns 4 before 3 is
        /// visited. It returns null when no descendant matches, and the first match wins if IDs
        /// repeat.
        /// </summary>
        public Page FindChildByID(int pageID)
        {
            Page page = null;
            foreach (Page childPage in this.ChildPages)
            {
                if (childPage.ID == pageID)
                {
                    page = childPage;
                    break;
                }
                else
                {
                    // Searches the whole subtree of a non-matching child before moving to its next
                    // sibling; a non-null result ends the loop, while null lets the search
                    // continue.
                    page = childPage.FindChildByID(pageID);
                    if (page != null) { break; }
                }
            }
            return page;
        }
    }

    public class UndoContext
    {
        public void BeginUndo()
        {
        }
        public void EndUndo()
        {
        }
    }

    /// <summary>
    /// Container is not set by the data constructor and stays null until assigned.
    /// </summary>
    public class SkinSettings : BusinessObject
    {
        private string _name;
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }
        private string _title;
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
            }
        }
        private string _creatorInfo;
        public string CreatorInfo
        {
            get
            {
                return _creatorInfo;
            }
            set
            {
                _creatorInfo = value;
            }
        }
        private string _virtualPath;
        public string VirtualPath
        {
            get
            {
                return _virtualPath;
            }
            set
            {
                _virtualPath = value;
            }
        }
        private Guid _stylesheetResourceID;
        public Guid StylesheetResourceID
        {
            get
            {
                return _stylesheetResourceID;
            }
            set
            {
                _stylesheetResourceID = value;
            }
        }
        private ContainerSettings _container;
        public ContainerSettings Container
        {
            get
            {
                return _container;
            }
            set
            {
                _container = value;
            }
        }
        public SkinSettings()
        {
        }
        public SkinSettings(string name, string title, string creatorInfo, string virtualPath, Guid stylesheetResourceID, Guid timestamp)
            : base(timestamp)
        {
            _name = name;
            _title = title;
            _creatorInfo = creatorInfo;
            _virtualPath = virtualPath;
            _stylesheetResourceID = stylesheetResourceID;
        }
    }

    [Serializable]
    public class ContainerSettings : BusinessObject
    {
        private string _name;
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }
        private string _title;
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
            }
        }
        private string _virtualPath;
        public string VirtualPath
        {
            get
            {
                return _virtualPath;
            }
            set
            {
                _virtualPath = value;
            }
        }
        public ContainerSettings()
        {
        }
        public ContainerSettings(string name, string title, string virtualPath, Guid timestamp)
            : base(timestamp)
        {
            _name = name;
            _title = title;
            _virtualPath = virtualPath;
        }
    }

    /// <summary>
    /// UserNames and RoleNames are not created on read, so they are null until assigned. AllowRead
    /// and AllowWrite are nullable, so each has three states: true, false or null.
    /// </summary>
    [Serializable]
    public class SecurityRule : IComparable<SecurityRule>
    {
        private int _order;
        private List<string> _userNames;
        private List<string> _roleNames;
        private bool? _allowWrite;
        private bool? _allowRead;

        public bool? AllowRead
        {
            get
            {
                return _allowRead;
            }
            set
            {
                _allowRead = value;
            }
        }
        public bool? AllowWrite
        {
            get
            {
                return _allowWrite;
            }
            set
            {
                _allowWrite = value;
            }
        }
        public List<string> UserNames
        {
            get
            {
                return _userNames;
            }
            set
            {
                _userNames = value;
            }
        }
        public List<string> RoleNames
        {
            get
            {
                return _roleNames;
            }
            set
            {
                _roleNames = value;
            }
        }
        public int Order
        {
            get
            {
                return _order;
            }
            set
            {
                _order = value;
            }
        }
        /// <summary>
        /// Subtracts this order from the other, so sorting a list of rules puts higher Order values
        /// first. For this.Order 1 and other.Order 5 the result is 4, which is positive, so this
        /// rule sorts after the other.
        /// </summary>
        public int CompareTo(SecurityRule other)
        {
            return other.Order - this.Order;
        }
    }

    /// <summary>
    /// Holds a flat page list and a tree built from it; RootPage and the children of each page are
    /// derived only when Pages is assigned.
    /// </summary>
    public class Portal : BusinessObject
    {
        private string _name;
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }
        private string _title;
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
            }
        }
        private string _copyright;
        public string Copyright
        {
            get
            {
                return _copyright;
            }
            set
            {
                _copyright = value;
            }
        }
        private string _description;
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                _description = value;
            }
        }
        private Guid? _logoResourceID;
        public Guid? LogoResourceID
        {
            get
            {
                return _logoResourceID;
            }
            set
            {
                _logoResourceID = value;
            }
        }
        private Guid? _stylesheetResourceID;
        public Guid? StylesheetResourceID
        {
            get
            {
                return _stylesheetResourceID;
            }
            set
            {
                _stylesheetResourceID = value;
            }
        }
        private Guid? _securityToken;
        public Guid? SecurityToken
        {
            get
            {
                return _securityToken;
            }
            set
            {
                _securityToken = value;
            }
        }
        private SkinSettings _skin;
        public SkinSettings Skin
        {
            get
            {
                return _skin;
            }
            set
            {
                _skin = value;
            }
        }
        private List<Page> _pages = null;
        public List<Page> Pages
        {
            get
            {
                return _pages;
            }
            // Every assignment rebuilds RootPage from the new list. Adding to or removing from the
            // list afterwards does not update the tree; only assigning the property again does.
            set
            {
                _pages = value;
                // A null or empty list leaves the portal without a root page, and FindPageByID
                // then has no tree to search.
                if (_pages != null && _pages.Count > 0)
                {
                    _rootPage = CreatePageTree(_pages);
                }
                else
                {
                    _rootPage = null;
                }
            }
        }
        private Page _rootPage = null;
        public Page RootPage
        {
            get
            {
                return _rootPage;
            }
        }
        private Page _currentPage = null;
        public Page CurrentPage
        {
            get
            {
                return _currentPage;
            }
            // Null is always accepted and clears the current page. Any other value must be an
            // element of Pages, so Pages has to be assigned first.
            set
            {
                if (value != null)
                {
                    // Page does not override Equals here, so Contains matches by reference: an
                    // equal-looking copy with the same ID is rejected.
                    if (!_pages.Contains(value))
                    {
                        throw new ApplicationException();
                    }
                }
                _currentPage = value;
            }
        }
        public Portal()
        {
        }
        /// <summary>
        /// Skin and Pages are not parameters, so RootPage stays null until Pages is assigned.
        /// </summary>
        public Portal(string name, string title, string copyright, string description,
            Guid? logoResourceID, Guid? stylesheetResourceID, Guid? securityToken, Guid timestamp) 
            : base(timestamp)
        {
            _name = name;
            _title = title;
            _description = description;
            _copyright = copyright;
            _logoResourceID = logoResourceID;
            _stylesheetResourceID = stylesheetResourceID;
            _securityToken = securityToken;
        }
        /// <summary>
        /// Requires a built tree, that is, Pages assigned with at least one page. Only pages linked
        /// under the root can be found; a page whose ParentID matches no page in the tree is never
        /// reached.
        /// </summary>
        public Page FindPageByID(int pageID)
        {
            Page found = null;
            if (_rootPage.ID == pageID)
            {
                found = _rootPage;
            }
            else
            {
                found = _rootPage.FindChildByID(pageID);
            }
            return found;
        }
        /// <summary>
        /// Groups pages by ParentID and then links children starting from the root. For pages 1 (no
        /// parent), 2 (parent 1), 3 (parent 1) and 4 (parent 2), the map becomes {1: [2, 3], 2:
        /// [4]}, page 1 becomes the root, 1 gets children 2 and 3, and 2 gets child 4.
        /// </summary>
        private static Page CreatePageTree(List<Page> pages)
        {
            Dictionary<int?, List<Page>> pageTree = new Dictionary<int?, List<Page>>();
            Page rootPage = null;
            foreach (Page page in pages)
            {
                // Pages with a parent go into the map under that parent's ID; the continue skips
                // the root assignment for them.
                if (page.ParentID != null)
                {
                    if (!pageTree.ContainsKey(page.ParentID))
                    {
                        pageTree.Add(page.ParentID, new List<Page>());
                    }
                    pageTree[page.ParentID].Add(page);
                    continue;
                }
                // A page without a parent becomes the root. If several pages lack a parent, the
                // last one in list order wins and the earlier ones are left out of the tree.
                rootPage = page;
            }
            // Needs rootPage to be non-null, so the list must contain at least one page whose
            // ParentID is null.
            FindAndAddChildren(rootPage, pageTree);
            return rootPage;
        }
        /// <summary>
        /// Attaches each page's children in list order, then recurses into each child. Because the
        /// root has no parent and recursion starts from it, a loop of ParentIDs among other pages
        /// is never entered.
        /// </summary>
        private static void FindAndAddChildren(Page currentPage, Dictionary<int?, List<Page>> pages)
        {
            if (pages.ContainsKey(currentPage.ID))
            {
                List<Page> children = pages[currentPage.ID];
                if ((children != null) && (children.Count > 0))
                {
                    // Appends without clearing first, so if the same Page objects are passed
                    // through the Pages setter again, their children are added a second time.
                    currentPage.ChildPages.AddRange(children);
                    foreach (Page child in children)
                    {
                        FindAndAddChildren(child, pages);
                    }
                }
            }
        }
    }

    /// <summary>
    /// All values come from the constructor and there are no setters, so an instance does not
    /// change after it is built.
    /// </summary>
    public class ActionPanel : BusinessObject
    {
        private Guid _id;
        public Guid ID
        {
            get
            {
                return _id;
            }
        }
        private Guid? _securityToken;
        public Guid? SecurityToken
        {
            get
            {
                return _securityToken;
            }
        }
        private string _friendlyName;
        public string FriendlyName
        {
            get
            {
                return _friendlyName;
            }
        }
        private string _typeName;
        public string TypeName
        {
            get
            {
                return _typeName;
            }
        }
        private string _tag;
        public string Tag
        {
            get
            {
                return _tag;
            }
        }
        public ActionPanel(Guid id, string friendlyName, string typeName, string tag, 
            Guid? securityToken, Guid timestamp)
            :base (timestamp)
        {
            _id = id;
            _friendlyName = friendlyName;
            _typeName = typeName;
            _securityToken = securityToken;
            _tag = tag;
        }
    }

    /// <summary>
    /// Plain holder of a module's name, title, description and virtual path; the parameterless
    /// constructor leaves all of them null.
    /// </summary>
    public class ModuleSettings : BusinessObject
    {
        private string _name;
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }
        private string _title;
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
            }
        }
        private string _description;
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                _description = value;
            }
        }
        private string _virtualPath;
        public string VirtualPath
        {
            get
            {
                return _virtualPath;
            }
            set
            {
                _virtualPath = value;
            }
        }
        public ModuleSettings()
        {
        }
        public ModuleSettings(string name, string title, string description, string virtualPath, Guid timestamp)
            : base(timestamp)
        {
            _name = name;
            _title = title;
            _description = description;
            _virtualPath = virtualPath;
        }
    }

    /// <summary>
    /// ParentID has no setter and is fixed by the constructor. ChildFolders is created empty on
    /// first read, and nothing here fills it from ParentID.
    /// </summary>
    public class FileFolder : BusinessObject
    {
        private Guid _id;
        public Guid ID
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }
        private string _name;
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }
        private Guid? _parentID;
        public Guid? ParentID
        {
            get
            {
                return _parentID;
            }
        }
        private List<FileFolder> _childFolders = null;
        public List<FileFolder> ChildFolders
        {
            get
            {
                if (_childFolders == null)
                {
                    _childFolders = new List<FileFolder>();
                }
                return _childFolders;
            }
        }
        public FileFolder(Guid id, string name, Guid? parentID, Guid timestamp)
            : base(timestamp)
        {
            _id = id;
            _name = name;
            _parentID = parentID;
        }
        /// <summary>
        /// Returns the folder name, so a folder shows by name wherever it is turned into text; a
        /// null name gives null.
        /// </summary>
        public override string ToString()
        {
            return _name;
        }
    }
}
