/*
 * Answers a button's queries from a UserStepExit. The exit decides the default flag, the text
 * unless it is null or empty, and the color when it has a custom one; otherwise the constructor's
 * values are used.
 */
using System;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls {
  public class UserStepButtonSource : IUserStepButtonQuerist {
    private readonly UserStepExit _exit;
    private readonly Func<bool> _isEnabledFunc;
    private readonly ColorCode _buttonColorCode;
    private readonly string _defaultText;

    public UserStepButtonSource(UserStepExit exit, Func<bool> isEnabledFunc, ColorCode buttonColorCode, string defaultText) {
      _exit = exit;
      _isEnabledFunc = isEnabledFunc;
      _buttonColorCode = buttonColorCode;
      _defaultText = defaultText;
    }

    public bool IsDefault() {
      return _exit.IsDefault;
    }

    public bool IsEnabled() {
      // Calls the function on every query, so the result can change over time.
      return _isEnabledFunc();
    }

    public string Text() {
      return StringExtensions.IfNullOrEmpty(_exit.Text, _defaultText);
    }

    public ColorCode ThemeColorCodeForButton() {
      return _exit.CustomColor.Otherwise(_buttonColorCode);
    }
  }
}
