/*
 * Keeps its own stack of MvvmCross fragments alongside the activity's Android fragment manager, so
 * the top fragment, whether back navigation is possible, and view-model reattachment can be
 * answered without querying Android. The AddFragment overload that takes a container adds the
 * fragment through a transaction and pushes it. RemoveFragment pops and removes the top fragment
 * but refuses to remove the last one. SetViewModel walks this stack and a wrapper view model's
 * stack side by side, giving each fragment the view model at the same position, and does this only
 * when some fragment has no view model.
 */
using Android.App;
using Android.Content;
using Android.OS;
using ElbeRix.Flow.Client.Android.ExecutionManager.Fragments;
using System;
using System.Collections.Generic;
using Cirrious.CrossCore.Platform;
using Cirrious.MvvmCross.Droid.Fragging;
using Cirrious.MvvmCross.Droid.FullFragging.Fragments;
using Cirrious.MvvmCross.ViewModels;
using ElbeRix.Flow.Client.Android.Helpers;
using ElbeRix.Flow.Client.Core.ViewModels;
using System.Linq;
using ElbeRix.Flow.Client.Android.ExecutionManager.Fragments.DataEditor;
using ElbeRix.Framework;
using ElbeRix.Flow.Client.Android.ExecutionManager.Fragments.DataEditor.Implementations;
using ElbeRix.Flow.Client.Android.ExecutionManager.Fragments.NavigationOverride;

namespace ElbeRix.Flow.Client.Android.ExecutionManager
{
    public class FragmentManager
    {
        readonly Activity activity;
        /// <summary>
        /// The fragment pushed most recently is on top, and Stack enumerates from top to bottom;
        /// SetViewModel depends on that order.
        /// </summary>
        Stack<MvxFragment> Fragments = new Stack<MvxFragment>();

        public FragmentManager(Activity activity)
        {
            this.activity = activity;
        }

        public MvxFragment AddFragment(int containerViewId, IMvxViewModel viewModel, MvxFragment fragment)
        {
            FragmentTransaction transaction = activity.FragmentManager.BeginTransaction();

            // The first fragment is added without animation; only later ones get the custom enter
            // and exit animations.
            if (Fragments.Count > 0)
                transaction.SetCustomAnimations(2130771981, 2130771985);
            transaction.Add(containerViewId, fragment);
            // CommitAllowingStateLoss lets the add go through even after the activity has saved
            // its state, at the risk that the change is not restored.
            transaction.CommitAllowingStateLoss();
            // The view model is set on the fragment object itself, not carried by the transaction.
            fragment.ViewModel = viewModel;
            Fragments.Push(fragment);
            return fragment;
        }

        /// <summary>
        /// Registers a fragment without any transaction; a fragment already in the stack is not
        /// pushed a second time.
        /// </summary>
        public void AddFragment(MvxFragment fragment)
        {
            if (!Fragments.Contains(fragment))
                Fragments.Push(fragment);
        }

        public MvxFragment CurrentFragment
        {
            get
            {
                if (!Fragments.Any())
                    return null;
                return this.Fragments.Peek();
            }
        }

        /// <summary>
        /// True only with two or more fragments, so the root fragment can never be popped.
        /// </summary>
        public bool CanMoveBack()
        {
            return Fragments.Count > 1;
        }

        public global::Android.App.Fragment FindByTag(string tag)
        {
            return activity.FragmentManager.FindFragmentByTag(tag);
        }

        public global::Android.App.Fragment FindById(int id)
        {
            return activity.FragmentManager.FindFragmentById(id);
        }

        public void RemoveFragment()
        {
            FragmentTransaction transaction = this.activity.FragmentManager.BeginTransaction();

            // With one fragment or none, this throws instead of removing anything, which keeps the
            // root in place.
            if (this.CanMoveBack())
            {
                MvxFragment fragment = this.Fragments.Pop();
                transaction.SetCustomAnimations(2130771987, 2130771985);
                transaction.Remove(fragment);
                transaction.CommitAllowingStateLoss();
            }
            else
            {
                throw new ProgrammerSanityException("We can’t back out of an empty execution stack");
            }
        }

        public void SetViewModel(MainExecutionWrapperViewModel viewModel)
        {
            // Returns early when every fragment already has a view model; an empty stack also
            // returns here, because Any on an empty sequence is false.
            if (!Fragments.Any(f => f.ViewModel == null))
                return;

            // The two counts must match so the paired walk below cannot step past the last
            // fragment; for example, 3 view models and 2 fragments throw here.
            if (viewModel.ViewModelStack.Count != Fragments.Count)
            {
                throw new ProgrammerSanityException("dfg");
            }

            using (var vmi = viewModel.ViewModelStack.GetEnumerator())
            using (var fragmentEnumerator = Fragments.GetEnumerator())
            {
                // Pairs items by position: the first item yielded by ViewModelStack goes to the
                // most recently pushed fragment, the second to the one below it, and so on.
                while (vmi.MoveNext())
                {
                    fragmentEnumerator.MoveNext();
                    fragmentEnumerator.Current.ViewModel = vmi.Current;
                }
            }
        }
    }
}
