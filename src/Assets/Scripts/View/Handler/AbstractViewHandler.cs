/*
 * Base for screen handlers. Each one registers itself in Views.set when it is built and finds its
 * GameObject through the binding, using the subclass's propertyExpression. Opening and closing go
 * through the binding with that same expression. The constructor calls the abstract
 * propertyExpression, so an override must not rely on fields that the subclass's own constructor
 * sets.
 */
using System;
using System.Linq.Expressions;
using Assets.Scripts.Domain;
using Assets.TK2DEasyBinding.Core;
using UnityEngine;
using Gamelogic;

namespace Assets.Scripts.View.Handler
{
    public abstract class AbstractViewHandler
    {
        private readonly GameObject gameObject;

        protected AbstractViewHandler()
        {
            Views.set.Add(this);
            gameObject = binding.GameObject(propertyExpression);
        }

        public abstract Expression<Func<object>> propertyExpression { get; }

        protected Save save
        {
            get { return Singleton<Main>.Instance.save; }
        }

        protected static IBinding binding
        {
            get { return EasySingleton<EasyBinding>.Instance; }
        }

        public bool IsVisible
        {
            // This is true while the view's GameObject is active on its own, whatever the state of
            // its parents.
            get { return gameObject.activeSelf; }
        }

        public abstract bool OnBackButton();

        public virtual void Close()
        {
            binding.Close(propertyExpression);
        }

        protected virtual void OpenSelf()
        {
            binding.Open(propertyExpression);
        }

    }
}
