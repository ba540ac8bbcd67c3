/*
 * Declares the view calls: each takes a lambda naming a view member and returns that member's
 * object, shows or hides it, sets its text or wires its click.
 */
using System;
using System.Linq.Expressions;
using UnityEngine;

namespace Assets.TK2DEasyBinding.Core
{
    /// <summary>
    /// Each expression names a view member, such as () => TitleView.Play.
    /// </summary>
    public interface IBinding
    {
        GameObject GameObject(Expression<Func<object>> expression);

        void Open(Expression<Func<object>> expression);

        void Close(Expression<Func<object>> expression);

        void SetVisible(Expression<Func<object>> expression, bool isVisible);

        void SetText(Expression<Func<object>> expression, string text);

        void SetOnClick(Expression<Func<object>> expression, Action action);
    }
}
