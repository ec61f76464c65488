/*
 * Holds string key/value pairs in a list and looks them up by key without regard to case. The
 * three-argument indexer is the only lookup. Its get returns the first matching entry, creates one
 * with a default value, or throws. Its set replaces or appends whole entries.
 */
using System;
using System.Collections.Generic;

namespace PRINODOR
{
    public class cCustomProperty
    {
        #region Implementation

        private string _Key = "";
        private string _Value = "";


        public string Key
        {
            get
            {
                return _Key;
            }
            set
            {
                _Key = value;
            }
        }


        public string Value
        {
            get
            {
                return _Value;
            }
            set
            {
                _Value = value;
            }
        }


        #endregion

        #region Constructors

        public cCustomProperty()
        {
        }


        public cCustomProperty(string Key, string Value)
        {
            this._Key = Key;
            this._Value = Value;
        }

        #endregion
    }

    public class cCustomPropertyCollection
    {
        List<cCustomProperty> _Properties;

        public cCustomPropertyCollection()
        {
            _Properties = new List<cCustomProperty>();
        }

        /// <summary>
        /// The setter stores the caller's list itself, so later changes made through either
        /// reference are seen by both.
        /// </summary>
        public List<cCustomProperty> Items
        {
            get
            {
                return _Properties;
            }
            set
            {
                _Properties = value;
            }
        }


        public cCustomProperty this[string Key, bool AutoAdd, string DefaultValue]
        {
            get
            {
                // Linear scan that lowercases both keys: with "Volume" stored, a get for "VOLUME"
                // returns that same object, so edits to its Value change the stored entry.
                for (int i = 0; i < _Properties.Count; i++)
                {
                    if (_Properties[i].Key.ToLower() == Key.ToLower())
                    {
                        return _Properties[i];
                    }
                }
                if (AutoAdd == true)
                {
                    // The new entry is stored before it is returned, so a second get for the same
                    // key finds it and does not add it again; for example, ["Bass", true, "5"]
                    // adds Bass=5 once.
                    cCustomProperty p = new cCustomProperty(Key, DefaultValue);
                    _Properties.Add(p);
                    return p;
                }
                else
                {
                    throw new Exception("Key not found!");
                }

            }
            set
            {
                for (int i = 0; i < _Properties.Count; i++)
                {
                    if (_Properties[i].Key.ToLower() == Key.ToLower())
                    {
                        // The match position is overwritten with the assigned object as it is;
                        // DefaultValue plays no part in set.
                        _Properties[i] = value;
                        return;
                    }
                }
                // A set on a missing key adds the assigned entry.
                if (AutoAdd == true)
                {
                    _Properties.Add(value);

                }
                else
                {
                    throw new Exception("Key not found!");
                }
            }
        }


    }
}
