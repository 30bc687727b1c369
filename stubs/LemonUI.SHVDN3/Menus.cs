// Stand-in for LemonUI (SHVDN3): menus that read the frontend controls and are drawn as text on standard output.
using System;
using System.Collections.Generic;
using GTA;

namespace LemonUI
{
    using LemonUI.Menus;

    public class ObjectPool
    {
        private readonly List<NativeMenu> menus = new List<NativeMenu>();

        public void Add(NativeMenu menu)
        {
            menus.Add(menu);
        }

        public void Process()
        {
            foreach (NativeMenu menu in menus) menu.Process();
        }
    }
}

namespace LemonUI.Menus
{
    public class NativeItem
    {
        public NativeItem(string title)
        {
            Title = title;
        }

        public event EventHandler Activated;

        public string Title { get; }

        internal virtual string Text => Title;

        internal void Activate()
        {
            Activated?.Invoke(this, EventArgs.Empty);
        }

        // Moves a list to its previous or next value; false when there is none to move.
        internal virtual bool Shift(int step)
        {
            return false;
        }
    }

    public class NativeSeparatorItem : NativeItem
    {
        public NativeSeparatorItem(string title) : base(title)
        {
        }

        internal override string Text => "== " + Title + " ==";
    }

    public class NativeListItem<T> : NativeItem
    {
        private readonly T[] items;
        private int index;

        public NativeListItem(string title, params T[] items) : base(title)
        {
            this.items = items;
        }

        public T SelectedItem => items[index];

        internal override string Text => Title + ": < " + SelectedItem + " >";

        internal override bool Shift(int step)
        {
            index = (index + step + items.Length) % items.Length;
            return true;
        }
    }

    public class NativeMenu
    {
        private readonly List<NativeItem> items = new List<NativeItem>();
        private readonly string title;
        private readonly string subtitle;
        private bool visible;
        private int selected;

        /// <summary>
        /// The description argument is dropped in this stub, whereas LemonUI shows a menu's
        /// description in a box under its items.
        /// </summary>
        public NativeMenu(string title, string subtitle, string description)
        {
            this.title = title;
            this.subtitle = subtitle;
        }

        public bool Visible
        {
            get { return visible; }
            set
            {
                bool opens = value && !visible;
                visible = value;
                if (!opens) return;
                selected = -1;
                Select(1);
                Draw();
            }
        }

        public void Add(NativeItem item)
        {
            items.Add(item);
        }

        internal void Process()
        {
            if (!visible) return;
            bool changed = false;
            if (Game.IsControlJustPressed(Control.FrontendUp)) changed = Select(-1);
            else if (Game.IsControlJustPressed(Control.FrontendDown)) changed = Select(1);
            else if (Game.IsControlJustPressed(Control.FrontendLeft)) changed = items[selected].Shift(-1);
            else if (Game.IsControlJustPressed(Control.FrontendRight)) changed = items[selected].Shift(1);
            else if (Game.IsControlJustPressed(Control.FrontendAccept)) items[selected].Activate();
            else if (Game.IsControlJustPressed(Control.FrontendCancel)) Visible = false;
            // This stub prints the menu only when it opens or when its selection or a value
            // changes, whereas LemonUI draws a visible menu on every frame that its pool is
            // processed.
            if (changed) Draw();
        }

        // Moves the selection by step, past separators, round the ends.
        private bool Select(int step)
        {
            do selected = (selected + step + items.Count) % items.Count;
            while (items[selected] is NativeSeparatorItem);
            return true;
        }

        private void Draw()
        {
            Console.WriteLine("[menu] " + title + " - " + subtitle);
            for (int i = 0; i < items.Count; i++) Console.WriteLine((i == selected ? "  > " : "    ") + items[i].Text);
        }
    }
}
