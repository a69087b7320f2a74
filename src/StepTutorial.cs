/*
 * The tutorial's steps in the order they are shown. A new player starts at 1, the text of a step is
 * TXT_TUTOR_STEP + its value, and CPopupTutorial moves on with curStep + 1 and compares steps.
 */
public enum StepTutorial
{
    ShowHintWelcome = 1,
    ShowHintLove,
    ShowhintUnlockButton,
    ShowClickUnlockButton,
    ShowHintBAR,
    ShowClickBAR,
    ShowClickBAR2,
    ShowClickBAR3,
    ShowHintBuyPostButton,
    ShowClickBuyPostButton,
    ShowHintMorePost,
    ShowClickBAR4,
    WaitForUnlockable2ndGen,
    ShowHintUnlock2ndGen,
    ShowClickBAR5,
    WaitForHireable,
    ShowHintHireManager,
    ShowClickManagerIcon,
    ShowClickHireButton,
    ShowClickCloseButton,
    ShowHintHireMoreManager,
    ShowHintEndTutorialPart1,
    ShowHintRemindTap,
    WaitForResetable,
    Ended
}
