// Stands in for the SLS table widget (SLS.Widgets.Table): keeps columns and rows and calls the click and
// edit callbacks; ClickCell/ClickRow/EditCell are the host side of a click or an edit on a cell or row (nothing is drawn).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SLS.Widgets.Table
{
    public class Element
    {
        public string value;
    }

    public class ElementList : List<Element>
    {
        public void Add(string value) { Add(new Element { value = value }); }
    }

    public class Datum
    {
        public string uid;
        public ElementList elements = new ElementList();
        public ElementList _elements { get { return elements; } }

        public static Datum Body(string uid) { return new Datum { uid = uid }; }
    }

    public class DatumList : List<Datum>
    {
        public void Clear(bool b) { Clear(); }
    }

    public class Column
    {
        public int idx;
        public string headerValue;
        public Action<Datum, Column, string, string> onInputFieldChange;
    }

    public class Table : MonoBehaviour
    {
        public DatumList data = new DatumList();
        readonly List<Column> columns = new List<Column>();
        Action<Datum, Column> clickRow;

        public void SetColumns() { columns.Clear(); }

        public void AddHeaderValue(string header, string key, int minWidth, int maxWidth, Action<Datum, Column, string, string> onInputFieldChange = null)
        {
            columns.Add(new Column { idx = columns.Count, headerValue = header, onInputFieldChange = onInputFieldChange });
        }

        // Icon column: a cell holds a key of the icon dictionary.
        public void AddHeaderIcon(string header, string key, int width, int height)
        {
            columns.Add(new Column { idx = columns.Count, headerValue = header });
        }

        public void SetTable(Action<Datum, Column> _clickRow, Dictionary<string, Sprite> _HeaderIconDict = null, bool _canChangeToggle = true)
        {
            clickRow = _clickRow;
        }

        public void UpdateContents() { }

        public void ClickCell(int row, int col)
        {
            clickRow(data[row], columns[col]);
        }

        // a click on the row outside its cells: no column
        public void ClickRow(int row)
        {
            clickRow(data[row], null);
        }

        public void EditCell(int row, int col, string newValue)
        {
            Datum d = data[row];
            string oldValue = d.elements[col].value;
            d.elements[col].value = newValue;
            columns[col].onInputFieldChange(d, columns[col], oldValue, newValue);
        }
    }
}
