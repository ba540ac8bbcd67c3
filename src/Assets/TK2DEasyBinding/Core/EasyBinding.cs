using System;
using System.Linq.Expressions;
using Assets.TK2DEasyBinding.Bindings;
using UnityEngine;

namespace Assets.TK2DEasyBinding.Core
{
    /// <summary>
    /// The view's root is the first object under Canvas named as the view class; IsVisible names
    /// the root itself, any other member the first object so named under the root. Inactive
    /// objects are found too. Nothing is cached, so each call sees the current scene.
    /// </summary>
    public class EasyBinding : IBinding
    {
        public GameObject GameObject(Expression<Func<object>> expression)
        {
            var member = ((MemberExpression) expression.Body).Member;
            var root = Find(UnityEngine.GameObject.Find("Canvas").transform, member.DeclaringType.Name);
            return member.Name == "IsVisible" ? root.gameObject : Find(root, member.Name).gameObject;
        }

        private static Transform Find(Transform parent, string name)
        {
            for (var i = 0; i < parent.childCount; i++)
            {
                var child = parent.GetChild(i);
                var found = child.name == name ? child : Find(child, name);
                if (found != null) return found;
            }
            return null;
        }

        public void Open(Expression<Func<object>> expression)
        {
            SetVisible(expression, true);
        }

        public void Close(Expression<Func<object>> expression)
        {
            SetVisible(expression, false);
        }

        public void SetVisible(Expression<Func<object>> expression, bool isVisible)
        {
            GameObject(expression).SetActive(isVisible);
        }

        public void SetText(Expression<Func<object>> expression, string text)
        {
            Set(expression, text);
        }

        public void SetOnClick(Expression<Func<object>> expression, Action action)
        {
            Set(expression, action);
        }

        private void Set(Expression<Func<object>> expression, object value)
        {
            var binding = GameObject(expression).GetComponent<tk2dBinding>();
            binding.InitOnce();
            binding.Set(value);
        }
    }
}
