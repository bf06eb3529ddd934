/*
 * Mutable property bag with a name, a code, nine integer ItemValue_ fields, three double
 * ItemValue_ fields and an ItemNumber. No property validates or derives anything. New instances
 * hold null strings and zero numbers until set.
 */
using System;


/// <summary>
/// Each public property simply reads or writes its private backing field.
/// </summary>
public class DeptEvaluation
{
    public string ItemName
    {
        get { return _ItemName; }
        set { _ItemName = value; }
    }
    /// <summary>
    /// Null until assigned; the setter accepts null and empty strings as given.
    /// </summary>
    private string _ItemName;


    public string Code
    {
        get { return _Code; }
        set { _Code = value; }
    }
    private string _Code;

    /// <summary>
    /// The nine integer ItemValue_ properties run from here through ItemValue_Fwtd and can take any
    /// int, negative included.
    /// </summary>
    public int ItemValue_Zwgk
    {
        get { return _ItemValue_Zwgk; }
        set { _ItemValue_Zwgk = value; }
    }
    private int _ItemValue_Zwgk;


    public int ItemValue_Lcgf
    {
        get { return _ItemValue_Lcgf; }
        set { _ItemValue_Lcgf = value; }
    }
    private int _ItemValue_Lcgf;

    public int ItemValue_Qxhf
    {
        get { return _ItemValue_Qxhf; }
        set { _ItemValue_Qxhf = value; }
    }
    private int _ItemValue_Qxhf;


    public int ItemValue_Sfhf
    {
        get { return _ItemValue_Sfhf; }
        set { _ItemValue_Sfhf = value; }
    }
    private int _ItemValue_Sfhf;

    public int ItemValue_Jdjc
    {
        get { return _ItemValue_Jdjc; }
        set { _ItemValue_Jdjc = value; }
    }
    private int _ItemValue_Jdjc;

    public int ItemValue_Flzr
    {
        get { return _ItemValue_Flzr; }
        set { _ItemValue_Flzr = value; }
    }
    private int _ItemValue_Flzr;

    public int ItemValue_Ljxz
    {
        get { return _ItemValue_Ljxz; }
        set { _ItemValue_Ljxz = value; }
    }
    private int _ItemValue_Ljxz;

    public int ItemValue_Mydpj
    {
        get { return _ItemValue_Mydpj; }
        set { _ItemValue_Mydpj = value; }
    }
    private int _ItemValue_Mydpj;

    public int ItemValue_Fwtd
    {
        get { return _ItemValue_Fwtd; }
        set { _ItemValue_Fwtd = value; }
    }
    private int _ItemValue_Fwtd;

    /// <summary>
    /// ItemValue_Jljf, ItemValue_Zhxs and ItemValue_Zzdf are doubles, so unlike the integer items
    /// they can hold fractions.
    /// </summary>
    public Double ItemValue_Jljf
    {
        get { return _ItemValue_Jljf; }
        set { _ItemValue_Jljf = value; }
    }
    private double _ItemValue_Jljf;

    public Double ItemValue_Zhxs
    {
        get { return _ItemValue_Zhxs; }
        set { _ItemValue_Zhxs = value; }
    }
    private double _ItemValue_Zhxs;

    public Double ItemValue_Zzdf
    {
        get { return _ItemValue_Zzdf; }
        set { _ItemValue_Zzdf = value; }
    }
    private double _ItemValue_Zzdf;

    /// <summary>
    /// Plain int with no range check.
    /// </summary>
    public int ItemNumber
    {
        get { return _ItemNumber; }
        set { _ItemNumber = value; }
    }
    private int _ItemNumber;
}
