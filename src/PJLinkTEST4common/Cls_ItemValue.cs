/*
 * Pairs a display name with an integer value, readable and settable through statusName and
 * statusValue.
 */
using System;

namespace PJLinkTEST4common
{
    public class Cls_ItemValue
    {
        private String ItemName;
        private int ItemValue;

        public Cls_ItemValue()
        {
        }

        public Cls_ItemValue(String Name, int Value)
        {
            this.ItemName = Name;
            this.ItemValue = Value;
        }

        public String statusName
        {
            set { this.ItemName = value; }
            get { return this.ItemName; }
        }

        public int statusValue
        {
            set { this.ItemValue = value; }
            get { return this.ItemValue; }
        }

        public override string ToString()
        {
            // Only the number is returned, e.g. an item ("Power", 1) prints as "1"; the name is
            // left out.
            return ItemValue.ToString ();
        }
    }
}
