using System;

/*
 * Luu tru cau hinh cua nguoi dung : am thanh, nhac nen, thong bao.
 */
[Serializable]
public class CPlayerSetting
{
    public bool IsSoundOn { get; set; } // = 0 la tat, = 1 la bat

    public bool IsMusicOn { get; set; }

    public bool IsNotifyOn { get; set; }

    public CPlayerSetting()
    {
        this.IsSoundOn = true;
        this.IsMusicOn = true;
        this.IsNotifyOn = true;
    }
}
