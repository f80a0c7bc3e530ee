-- The game's settings; a screen that checks for a key only asks whether it is here.
GameConfig = {
    sdkpaychannelid = 1,
    bShareScreen = 1,
    bMoreGame = 1,
    bShowUserId = 1,
    bGiftUI = 1,
    serverip = "127.0.0.1",
    serverport = 9527,
}
