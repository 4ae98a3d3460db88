/*
 * Plain data classes that mirror the JSON of a drive item listing: a root object holds a context
 * string and an array of items, and each item nests objects for who created and last changed it,
 * its parent, its file system times, and its file, folder, special-folder and sharing facets.
 * Every property is a public get/set pair over a private field with no checks, so a serializer or
 * any caller can fill and read the whole tree in any order. Nothing here fetches, parses or
 * validates. Reference-typed members stay null and value-typed members keep their defaults until
 * something assigns them.
 */
namespace ZensaLix.Cloud.OneDriveJson
{
        /// <summary>
        /// Top of the tree. The entries live in the value array, so callers iterate value rather
        /// than the root itself, and must expect null when no list was assigned.
        /// </summary>
        public class Rootobject
        {
        private string _odatacontext;
        /// <summary>
        /// Arrays are reference types and the setter stores the reference as given, so later
        /// changes made through the caller's array are visible here too.
        /// </summary>
        private Value[] _value;

        public string odatacontext
        {
            get
            {
                return _odatacontext;
            }
            set
            {
                _odatacontext = value;
            }
        }

        public Value[] value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
            }
        }
        }

        /// <summary>
        /// One entry of the listing. Its nested members, such as folder, file, specialFolder and
        /// shared, are separate objects, each null until assigned, so readers must null-check them
        /// before dereferencing.
        /// </summary>
        public class Value
        {
        /// <summary>
        /// DateTime is a value type, so an unassigned value reads as DateTime.MinValue rather than
        /// null. The same holds for _lastModifiedDateTime, so a check for a missing time must
        /// compare against MinValue.
        /// </summary>
        private System.DateTime _createdDateTime;
        private string _cTag;
        private string _eTag;
        private string _id;
        private System.DateTime _lastModifiedDateTime;
        private string _name;
        /// <summary>
        /// A long defaults to 0 when unset, which cannot be told apart from an entry that really
        /// has zero bytes.
        /// </summary>
        private long _size;
        private string _webUrl;
        private Createdby _createdBy;
        private Lastmodifiedby _lastModifiedBy;
        private Parentreference _parentReference;
        private Filesysteminfo _fileSystemInfo;
        private Folder _folder;
        private Specialfolder _specialFolder;
        private Shared _shared;
        private string _description;
        private string _microsoftgraphdownloadUrl;
        /// <summary>
        /// Typed as the File class of this namespace's scope, and no using directive appears in
        /// this file that could bring in another type of that name.
        /// </summary>
        private File _file;

        public System.DateTime createdDateTime
        {
            get
            {
                return _createdDateTime;
            }
            set
            {
                _createdDateTime = value;
            }
        }

        public string cTag
        {
            get
            {
                return _cTag;
            }
            set
            {
                _cTag = value;
            }
        }

        public string eTag
        {
            get
            {
                return _eTag;
            }
            set
            {
                _eTag = value;
            }
        }

        public string id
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

        public System.DateTime lastModifiedDateTime
        {
            get
            {
                return _lastModifiedDateTime;
            }
            set
            {
                _lastModifiedDateTime = value;
            }
        }

        public string name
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

        public long size
        {
            get
            {
                return _size;
            }
            set
            {
                _size = value;
            }
        }

        public string webUrl
        {
            get
            {
                return _webUrl;
            }
            set
            {
                _webUrl = value;
            }
        }

        public Createdby createdBy
        {
            get
            {
                return _createdBy;
            }
            set
            {
                _createdBy = value;
            }
        }

        public Lastmodifiedby lastModifiedBy
        {
            get
            {
                return _lastModifiedBy;
            }
            set
            {
                _lastModifiedBy = value;
            }
        }

        public Parentreference parentReference
        {
            get
            {
                return _parentReference;
            }
            set
            {
                _parentReference = value;
            }
        }

        public Filesysteminfo fileSystemInfo
        {
            get
            {
                return _fileSystemInfo;
            }
            set
            {
                _fileSystemInfo = value;
            }
        }

        public Folder folder
        {
            get
            {
                return _folder;
            }
            set
            {
                _folder = value;
            }
        }

        public Specialfolder specialFolder
        {
            get
            {
                return _specialFolder;
            }
            set
            {
                _specialFolder = value;
            }
        }

        public Shared shared
        {
            get
            {
                return _shared;
            }
            set
            {
                _shared = value;
            }
        }

        public string description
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

        public string microsoftgraphdownloadUrl
        {
            get
            {
                return _microsoftgraphdownloadUrl;
            }
            set
            {
                _microsoftgraphdownloadUrl = value;
            }
        }

        /// <summary>
        /// The @ prefix lets file be used as an identifier, since file is a contextual keyword in
        /// newer C#. Callers still write item.file without the prefix.
        /// </summary>
        public File @file
        {
            get
            {
                return _file;
            }
            set
            {
                _file = value;
            }
        }
        }

        /// <summary>
        /// Creator facet with separate user and application slots. Either slot may be null on its
        /// own, so code reading a display name has to check the one it uses.
        /// </summary>
        public class Createdby
        {
        private User _user;
        private Application _application;

        public User user
        {
            get
            {
                return _user;
            }
            set
            {
                _user = value;
            }
        }

        public Application application
        {
            get
            {
                return _application;
            }
            set
            {
                _application = value;
            }
        }
        }

        /// <summary>
        /// Same two string members as Application, yet a separate type, so a User cannot be
        /// assigned where an Application is expected.
        /// </summary>
        public class User
        {
        private string _displayName;
        private string _id;

        public string displayName
        {
            get
            {
                return _displayName;
            }
            set
            {
                _displayName = value;
            }
        }

        public string id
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
        }

        /// <summary>
        /// Shape matches User exactly. Both hold only the strings they are given, with no check
        /// that id or displayName is non-empty.
        /// </summary>
        public class Application
        {
        private string _displayName;
        private string _id;

        public string displayName
        {
            get
            {
                return _displayName;
            }
            set
            {
                _displayName = value;
            }
        }

        public string id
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
        }

        /// <summary>
        /// Mirrors Createdby but types its user and application slots as User1 and Application1.
        /// These are distinct from User and Application, so an object taken from createdBy cannot
        /// be assigned here without conversion. It also adds a device slot that Createdby lacks.
        /// </summary>
        public class Lastmodifiedby
        {
        private User1 _user;
        private Application1 _application;
        /// <summary>
        /// Null until assigned, like the other slots, so an entry with only user information leaves
        /// this empty.
        /// </summary>
        private Device _device;

        public User1 user
        {
            get
            {
                return _user;
            }
            set
            {
                _user = value;
            }
        }

        public Application1 application
        {
            get
            {
                return _application;
            }
            set
            {
                _application = value;
            }
        }

        public Device device
        {
            get
            {
                return _device;
            }
            set
            {
                _device = value;
            }
        }
        }
}
