/*
 * Holds a platform session's state: the login flag, the uid, and the goods SetPay stores for a
 * payment. Each Set…CallBack stores one handler and replaces the previous one. The matching
 * …CallBack method hands an SDK answer to that handler and does nothing while none is set.
 */
using System;
using UnityEngine;

/// <summary>
/// Common part of a platform object: login state, uid, the goods being paid for, and the callbacks
/// that the platform SDK's answers (sent to this GameObject by method name) are handed to.
/// </summary>
public class BasePlatFunc : MonoBehaviour
{
    #region fields
    /// <summary>
    /// Never set in this class; isLogined reports whatever a subclass leaves in it.
    /// </summary>
    protected bool _isLogined;
    protected int payGoodID;
    protected int payCount;
    protected int payAmount;
    protected string payGoodName;
    protected string payGoodDesc;
    private string _uid;

    private Action<string> _loginCallBack;
    private Action<PlatConfig.PayResult> _payCallBack;
    private Action<string> _switchCallBack;
    private Action _resumeCallBack;
    private Action _quitCallBack;
    #endregion
    #region method
    public string GetUID()
    {
        return _uid;
    }

    public void SetUID(string uid)
    {
        _uid = uid;
    }

    public bool isLogined()
    {
        return _isLogined;
    }

    /// <summary>
    /// Only stores the goods; nothing here starts a payment.
    /// </summary>
    public void SetPay(int goodID, int count, int amount, string goodName, string goodDesc)
    {
        payGoodID = goodID;
        payCount = count;
        payAmount = amount;
        payGoodName = goodName;
        payGoodDesc = goodDesc;
    }

    /// <summary>
    /// Returns true in every case.
    /// </summary>
    public bool IsNeedPayID()
    {
        return true;
    }

    /// <summary>
    /// Does nothing here; subclasses may override it.
    /// </summary>
    public virtual void RoleLogin()
    {
    }
    #endregion
    #region callback
    public void SetLoginCallBack(Action<string> loginCallBack)
    {
        _loginCallBack = loginCallBack;
    }

    public void SetPayCallBack(Action<PlatConfig.PayResult> payCallBack)
    {
        _payCallBack = payCallBack;
    }

    public void SetSwitchCallBack(Action<string> switchCallBack)
    {
        _switchCallBack = switchCallBack;
    }

    public void SetResumeCallBack(Action resumeCallBack)
    {
        _resumeCallBack = resumeCallBack;
    }

    public void SetQuitCallBack(Action quitCallBack)
    {
        _quitCallBack = quitCallBack;
    }

    /// <summary>
    /// payResult is a PlatConfig.PayResult name or number ("success", "fail", "cancel"); anything else is none.
    /// </summary>
    public void PayCallBack(string payResult)
    {
        PlatConfig.PayResult result;
        // Parsing ignores case and accepts numbers. "SUCCESS" maps to success, and a number string
        // such as "7" parses even if PayResult has no member 7. Only text that is neither a name
        // nor a number falls back to none.
        if (!Enum.TryParse(payResult, true, out result))
        {
            result = PlatConfig.PayResult.none;
        }
        // The raw answer is logged before any handler runs, so unparsed answers still show in the
        // log.
        Debug.Log("PayCallBack(" + payResult + ")");
        if (_payCallBack != null)
        {
            _payCallBack(result);
        }
    }

    public void SwitchCallBack(string switchResult)
    {
        if (_switchCallBack != null)
        {
            _switchCallBack(switchResult);
        }
    }

    public void ResumeCallBack()
    {
        if (_resumeCallBack != null)
        {
            _resumeCallBack();
        }
    }

    public void QuitCallBack()
    {
        if (_quitCallBack != null)
        {
            _quitCallBack();
        }
    }
    #endregion
}
