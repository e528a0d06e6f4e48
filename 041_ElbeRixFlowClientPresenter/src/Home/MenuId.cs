/*
 * Wraps a Guid as a menu identifier with value equality and an implicit conversion back to Guid.
 * ToString and Parse use the matching short-guid helpers, so an id written as text reads back as
 * an equal MenuId.
 */
using ElbeRix.Framework.Util;
using System;

namespace ElbeRix.Flow.Client.Presenter.Home
{
    public readonly struct MenuId
    {
        private readonly Guid _id;

        public MenuId(Guid id)
        {
            _id = id;
        }

        public static implicit operator Guid(MenuId menuId)
        {
            return menuId._id;
        }

        public override bool Equals(object obj)
        {
            return obj is MenuId id &&
                   id._id == _id;
        }

        public override int GetHashCode()
        {
            return _id.GetHashCode();
        }

        public override string ToString()
        {
            return _id.ToShortGuid();
        }

        public static MenuId Parse(string s)
        {
            return new MenuId(s.ParseShortGuid());
        }
    }
}
