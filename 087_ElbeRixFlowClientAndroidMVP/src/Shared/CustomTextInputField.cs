/*
 * A Material text input whose input connection can be adjusted through the ForceNoEnterAction
 * switch.
 */
using System;
using Android.Content;
using Android.Views.InputMethods;
using Android.Runtime;
using Android.Util;
using Google.Android.Material.TextField;

namespace ElbeRix.Flow.Client.Android.MVP.Shared;

public class CustomTextInputField : TextInputEditText
{
    internal bool ForceNoEnterAction = false;

    protected CustomTextInputField(IntPtr javaReference, JniHandleOwnership transfer)
        : base(javaReference, transfer)
    {
    }

    public CustomTextInputField(Context context)
        : base(context)
    {
    }

    public CustomTextInputField(Context context, global::Android.Util.IAttributeSet attrs)
        : base(context, attrs)
    {
    }

    public CustomTextInputField(Context context, IAttributeSet attrs, int defStyleAttr)
        : base(context, attrs, defStyleAttr)
    {
    }

    public override IInputConnection OnCreateInputConnection(EditorInfo? outAttrs)
    {
        var conn = base.OnCreateInputConnection(outAttrs);
        if (ForceNoEnterAction)
        {
            // Clearing NoEnterAction, which the base connection may have set, lets the keyboard
            // offer the configured IME action instead of a plain enter key.
            outAttrs!.ImeOptions &= ~ImeFlags.NoEnterAction;
        }
        return conn!;
    }
}
