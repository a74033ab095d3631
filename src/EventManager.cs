/*
 * A static event hub that lets game objects signal each other without holding references to each
 * other. A sender calls one of the static Call methods, which raises the matching static event,
 * and every handler attached to that event runs at once in the caller's frame. The delegate types
 * fix what each event can carry: nothing, one or two ints, bools or strings, a GameObject, or a
 * ShopMenuPanels value. Because the events are static, their handler lists are shared by every
 * scene for the whole run. A handler stays attached, and keeps its target object referenced, until
 * it is removed with -=.
 */
using UnityEngine;

public class EventManager {
    /// <summary>
    /// Delegate types shared by the events below. The parameter names only label the values, and
    /// handlers receive the arguments exactly as the Call method passes them.
    /// </summary>
    public delegate void NoParametersDelegate();

    public delegate void OneBoolParamDelegate(bool isOk);

    public delegate void OneGoParamDelegate(GameObject go);

    public delegate void OneIntParamDelegate(int param);

    public delegate void OneStrParamDelegate(string tg);

    public delegate void ShopPanelsDelegate(ShopMenuPanels smp);

    public delegate void TwoBoolParamsDelegate(bool isPlayerOne, bool isRight);

    public delegate void TwoIntsParamsDelegate(int paramOne, int paramTwo);

    public delegate void TwoStrParamsDelegate(string title, string desc);

    /// <summary>
    /// Each event is public and static, so any class can add or remove handlers with += and -=.
    /// Only EventManager can raise an event, which is why every event has a matching Call method
    /// below.
    /// </summary>
    public static event NoParametersDelegate OnPlayerWins;

    public static event OneStrParamDelegate OnShowHelp;
    public static event OneStrParamDelegate OnShowHelpInOther;

    public static event NoParametersDelegate OnNextRoundReady;

    public static event NoParametersDelegate OnRefereeMoveCenter;

    public static event NoParametersDelegate OnRefereeMoveAway;

    public static event OneBoolParamDelegate OnFoul;

    public static event OneIntParamDelegate OnShowCard;

    public static event NoParametersDelegate OnShowLoading;

    public static event NoParametersDelegate OnHideLoading;

    public static event NoParametersDelegate OnNoFoulsRuleActive;

    public static event OneIntParamDelegate OnLeagueSelected;

    public static event TwoIntsParamsDelegate OnTeamUpgradeSelected;

    public static event TwoIntsParamsDelegate OnTeamPurchaseSelected;

    public static event ShopPanelsDelegate OnLoadPanel;

    public static event NoParametersDelegate OnVideoRewardEnds;

    public static event NoParametersDelegate OnAdmanDone;

    public static event NoParametersDelegate OnNameComplete;

    public static event NoParametersDelegate OnIntroEnds;

    public static event NoParametersDelegate OnSeasonReady;

    public static event NoParametersDelegate OnPlayerGoal;

    public static event NoParametersDelegate OnSoftCoinsValueChanges;

    public static event NoParametersDelegate OnHardCoinsValueChanges;

    public static event NoParametersDelegate OnTrophiesValueChanges;

    public static event NoParametersDelegate OnHideMessage;

    public static event NoParametersDelegate OnEnableRoulette;

    public static event NoParametersDelegate OnRouletteStarts;

    public static event NoParametersDelegate OnRouletteEnds;

    public static event OneIntParamDelegate OnRouletteSetPrizes;

    public static event TwoIntsParamsDelegate OnRouletteShowPrize;

    public static event NoParametersDelegate OnRouletteTicketsPurchased;

    /// <summary>
    /// Unlike the On events, these two carry an amount rather than a bare notice. They are raised
    /// through CallAddSoftCoins and CallAddHardCoins, which FreeGoldManager and ObjectsInGame use
    /// to grant coins.
    /// </summary>
    public static event OneIntParamDelegate AddSoftCoins;

    public static event OneIntParamDelegate AddHardCoins;

    public static event OneGoParamDelegate OnCanvasPanelClosed;

    public static event OneGoParamDelegate OnCanvasPanelOpened;

    public static event OneBoolParamDelegate OnShopFinishedPurchaseItem;

    public static event OneStrParamDelegate OnTeamGroupSelected;

    public static event OneBoolParamDelegate OnGoal;

    public static event OneBoolParamDelegate OnFailed;

    public static event TwoStrParamsDelegate OnShowMessage;

    public static event TwoStrParamsDelegate OnShowMessageAndShop;

    public static event TwoBoolParamsDelegate OnGroupArrowClicked;

    public static event TwoBoolParamsDelegate OnTeamArrowClicked;

    public static event TwoBoolParamsDelegate OnFormArrowClicked;

    public static event TwoBoolParamsDelegate OnStadiumArrowClicked;

    /// <summary>
    /// Every Call method follows this pattern. The null check skips the raise when no handler is
    /// attached, because invoking an event with no subscribers throws NullReferenceException.
    /// Otherwise each handler runs synchronously in the order it was added, and an exception from
    /// one stops the ones after it.
    /// </summary>
    public static void CallVideoRewardEnds() {
        if (OnVideoRewardEnds != null) OnVideoRewardEnds();
    }

    public static void CallShowHelp(string storyId) {
        if (OnShowHelp != null) OnShowHelp(storyId);
    }

    public static void CallShowHelpInOther(string storyId) {
        if (OnShowHelpInOther != null) OnShowHelpInOther(storyId);
    }

    public static void CallPlayerWins() {
        if (OnPlayerWins != null) OnPlayerWins();
    }

    public static void CallNextRoundReady() {
        if (OnNextRoundReady != null) OnNextRoundReady();
    }

    /// <summary>
    /// OnGoal and OnPlayerGoal are separate events. For example, CallGoal(true) reaches only OnGoal
    /// handlers, with isPlayerGoal set to true, while CallPlayerGoal below raises the parameterless
    /// event, so handlers of one never see the other.
    /// </summary>
    public static void CallGoal(bool isPlayerGoal) {
        if (OnGoal != null) OnGoal(isPlayerGoal);
    }

    public static void CallFailed(bool isPlayerFail) {
        if (OnFailed != null) OnFailed(isPlayerFail);
    }

    public static void CallShowCard(int faults) {
        if (OnShowCard != null) OnShowCard(faults);
    }

    public static void CallFoul(bool isPlayer) {
        if (OnFoul != null) OnFoul(isPlayer);
    }

    public static void CallRefereeMoveCenter() {
        if (OnRefereeMoveCenter != null) OnRefereeMoveCenter();
    }

    public static void CallRefereeMoveAway() {
        if (OnRefereeMoveAway != null) OnRefereeMoveAway();
    }

    public static void CallNoFoulsRuleActive() {
        if (OnNoFoulsRuleActive != null) OnNoFoulsRuleActive();
    }

    /// <summary>
    /// The ShopMenuPanels value is forwarded as is, with no check here, so handlers receive
    /// whatever value the caller supplies.
    /// </summary>
    public static void CallLoadPanel(ShopMenuPanels panelIdx) {
        if (OnLoadPanel != null) OnLoadPanel(panelIdx);
    }

    /// <summary>
    /// Both indices are forwarded in the order given, tgIndex first and tIndex second. Senders and
    /// handlers must agree on that order, because both are int and a swapped pair still compiles.
    /// </summary>
    public static void CallTeamPurchaseSelected(int tgIndex, int tIndex) {
        if (OnTeamPurchaseSelected != null) OnTeamPurchaseSelected(tgIndex, tIndex);
    }

    public static void CallTeamUpgradeSelected(int tgIndex, int tIndex) {
        if (OnTeamUpgradeSelected != null) OnTeamUpgradeSelected(tgIndex, tIndex);
    }

    public static void CallLeagueSelected(int leIdx) {
        if (OnLeagueSelected != null) OnLeagueSelected(leIdx);
    }

    public static void CallEnableRoulette() {
        if (OnEnableRoulette != null) OnEnableRoulette();
    }

    /// <summary>
    /// tryIndex comes first and prizeIndex second. Both are plain ints, so a swapped pair compiles
    /// and reaches handlers unchanged.
    /// </summary>
    public static void CallRouletteShowPrize(int tryIndex, int prizeIndex) {
        if (OnRouletteShowPrize != null) OnRouletteShowPrize(tryIndex, prizeIndex);
    }

    public static void CallRouletteSetPrizes(int nextTryIndex) {
        if (OnRouletteSetPrizes != null) OnRouletteSetPrizes(nextTryIndex);
    }

    public static void CallRouletteStarts() {
        if (OnRouletteStarts != null) OnRouletteStarts();
    }

    public static void CallRouletteEnds() {
        if (OnRouletteEnds != null) OnRouletteEnds();
    }

    public static void CallRouletteTicketsPurchased() {
        if (OnRouletteTicketsPurchased != null) OnRouletteTicketsPurchased();
    }

    public static void CallAdmanDone() {
        if (OnAdmanDone != null) OnAdmanDone();
    }

    public static void CallShowLoading() {
        if (OnShowLoading != null) OnShowLoading();
    }

    public static void CallHideLoading() {
        if (OnHideLoading != null) OnHideLoading();
    }

    public static void CallNameComplete() {
        if (OnNameComplete != null) OnNameComplete();
    }

    public static void CallIntroEnds() {
        if (OnIntroEnds != null) OnIntroEnds();
    }

    /// <summary>
    /// The amount reaches handlers unchanged, including zero or negative values. ObjectsInGame's
    /// test path passes whatever its amount field holds, and FreeGoldManager passes the configured
    /// free reward.
    /// </summary>
    public static void CallAddSoftCoins(int amount) {
        if (AddSoftCoins != null) AddSoftCoins(amount);
    }

    public static void CallAddHardCoins(int amount) {
        if (AddHardCoins != null) AddHardCoins(amount);
    }

    public static void CallSeasonReady() {
        if (OnSeasonReady != null) OnSeasonReady();
    }

    public static void CallPlayerGoal() {
        if (OnPlayerGoal != null) OnPlayerGoal();
    }

    /// <summary>
    /// These three notices carry no value, so handlers get nothing with the call and have to look
    /// up the current totals themselves.
    /// </summary>
    public static void CallTrophiesValueChanges() {
        if (OnTrophiesValueChanges != null) OnTrophiesValueChanges();
    }

    public static void CallSoftCoinsValueChanges() {
        if (OnSoftCoinsValueChanges != null) OnSoftCoinsValueChanges();
    }

    public static void CallHardCoinsValueChanges() {
        if (OnHardCoinsValueChanges != null) OnHardCoinsValueChanges();
    }

    /// <summary>
    /// Both strings pass through without checks, so a null title or description reaches every
    /// handler as null.
    /// </summary>
    public static void CallShowMessageAndShop(string title, string desc) {
        if (OnShowMessageAndShop != null) OnShowMessageAndShop(title, desc);
    }

    public static void CallShowMessage(string title, string desc) {
        if (OnShowMessage != null) OnShowMessage(title, desc);
    }

    public static void CallHideMessage() {
        if (OnHideMessage != null) OnHideMessage();
    }

    /// <summary>
    /// The panel's GameObject is the argument, so one handler can serve every panel. A null object
    /// is forwarded as well.
    /// </summary>
    public static void CallCanvasPanelClosed(GameObject go) {
        if (OnCanvasPanelClosed != null) OnCanvasPanelClosed(go);
    }

    public static void CallCanvasPanelOpened(GameObject go) {
        if (OnCanvasPanelOpened != null) OnCanvasPanelOpened(go);
    }

    public static void CallShopFinishedPurchaseItem(bool isOk) {
        if (OnShopFinishedPurchaseItem != null) OnShopFinishedPurchaseItem(isOk);
    }

    public static void CallTeamGroupSelected(string tg) {
        if (OnTeamGroupSelected != null) OnTeamGroupSelected(tg);
    }

    /// <summary>
    /// The four arrow events share one signature and pass the two bools in order. For example,
    /// CallTeamArrowClicked(false, true) gives handlers isPlayerOne false and isRight true.
    /// </summary>
    public static void CallGroupArrowClicked(bool isPlayerOne, bool isRight) {
        if (OnGroupArrowClicked != null) OnGroupArrowClicked(isPlayerOne, isRight);
    }

    public static void CallTeamArrowClicked(bool isPlayerOne, bool isRight) {
        if (OnTeamArrowClicked != null) OnTeamArrowClicked(isPlayerOne, isRight);
    }

    public static void CallFormArrowClicked(bool isPlayerOne, bool isRight) {
        if (OnFormArrowClicked != null) OnFormArrowClicked(isPlayerOne, isRight);
    }

    public static void CallStadiumArrowClicked(bool isPlayerOne, bool isRight) {
        if (OnStadiumArrowClicked != null) OnStadiumArrowClicked(isPlayerOne, isRight);
    }
}
