using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's texts: menu and screen strings by key (GetString), voice-line subtitles by id
/// (GetSubtitle), weapon names, and the bounty tables shown on the computer map, indexed
/// [area][level]. Only English texts exist, so every language chosen in the language menu shows
/// them; the language still picks the font (Language_ + name).
/// </summary>
public class GameText
{
	/// <summary>
	/// One subtitle line: shown startTime seconds after its voice line starts, for displayTime
	/// seconds.
	/// </summary>
	public class Subtitle
	{
		public float startTime;
		public float displayTime;
		public string text;

		public Subtitle(float inStartTime, float inDisplayTime, string inText)
		{
			startTime = inStartTime;
			displayTime = inDisplayTime;
			text = inText;
		}
	}

	// Seconds a subtitle stays on screen.
	private const float SubtitleTime = 3f;

	// The languages the language menu offers, each with its Language_ font class.
	private static readonly string[] languages = new string[] { "english", "french", "german", "italian", "spanish", "chinese", "japanese" };

	public string language;
	public bool loaded;
	public bool subtitles = true;
	public string[][] bountyName;
	public string[][] bountyLocation;
	public string[][][] bountyCrimesSplit;
	public string[][][] bountyRemarksSplit;

	private Main main;
	private Dictionary<string, string> texts;
	private Dictionary<string, string> subtitleTexts;
	private Dictionary<string, string> weaponNames;

	public GameText(Main inMain)
	{
		main = inMain;

		texts = new Dictionary<string, string>
		{
			// Title and main menu
			{"pressAnyKey", "press any key"},
			{"pressAButton", "press a button"},
			{"tapToPlay", "tap to play"},
			{"mainMenu", "main menu"},
			{"startGame", "start game"},
			{"1player", "1 player"},
			{"2player", "2 players"},
			{"credits", "credits"},
			{"achievements", "achievements"},
			{"getFullGame", "get the full game"},
			{"switchProfile", "switch profile"},
			{"exitGame", "exit game"},
			{"exitGameMessage", "exit the game?"},
			{"loading", "loading"},
			{"loadingResources", "loading resources"},
			{"pleaseWait", "please wait"},
			{"startlevelbutton", "press start"},

			// Common answers
			{"yes", "yes"},
			{"no", "no"},
			{"ok", "ok"},
			{"back", "back"},
			{"cancel", "cancel"},
			{"confirm", "confirm"},
			{"continue", "continue"},
			{"select", "select"},
			{"proceed", "proceed"},
			{"apply", "apply"},
			{"on", "on"},
			{"off", "off"},
			{"auto", "auto"},
			{"tryAgain", "try again"},
			{"gotIt", "got it"},
			{"areYouSureMessage", "are you sure?"},

			// Game mode, slots, difficulty
			{"selectMode", "select mode"},
			{"storyMode", "story"},
			{"arcadeMode", "arcade"},
			{"gameModeDescription0", "hunt down the gangs area by area.\nyour progress is saved."},
			{"gameModeDescription1", "fight through the levels in one go\nand chase the highscore."},
			{"arcadeAsk", "you have not finished the story yet.\narcade mode is a tough run without saves.\ngo on anyway?"},
			{"noFreeArcade", "arcade mode is only in the full game."},
			{"selectSlot", "select slot"},
			{"newGame", "new game"},
			{"delete", "delete"},
			{"deleteSlot", "press #0# to delete slot"},
			{"deleteSlotMessage", "delete this slot?"},
			{"lostProgressMessage", "all progress in it will be lost."},
			{"selectDifficulty", "select difficulty"},
			{"difficulty", "difficulty"},
			{"difficulty0", "easy"},
			{"difficulty1", "normal"},
			{"difficulty2", "hard"},
			{"difficulty3", "insane"},
			{"difficultyDescription0", "for a relaxed hunt.\nenemies hit softly."},
			{"difficultyDescription1", "the hunt as it was meant to be."},
			{"difficultyDescription2", "tougher enemies, less room for mistakes."},
			{"difficultyDescription3", "one hit can end it.\nfor hunters who have seen it all."},
			{"insaneLocked", "finish the story once\nto unlock insane."},
			{"difficultyUnlocked", "new difficulty unlocked"},

			// Character select
			{"characterChoose0", "choose your hunter"},
			{"player", "player"},
			{"characterInfo0", "anna conda"},
			{"characterInfo1", "fast and nimble"},
			{"characterInfo2", "rapid fire pistols"},
			{"characterInfo3", "john sawyer"},
			{"characterInfo4", "tough and steady"},
			{"characterInfo5", "heavy revolver"},
			{"characterInfo6", "mow man"},
			{"characterInfo7", "strong and stubborn"},
			{"characterInfo8", "spread shot"},
			{"pressToShootPC", "press #0# to shoot"},
			{"pressToShootConsole", "press #0# to shoot"},

			// Computer map
			{"chooseArea", "choose area"},
			{"enter", "enter"},
			{"engage", "engage"},
			{"intel", "intel"},
			{"brief", "brief"},
			{"level", "level"},
			{"complete", "complete"},
			{"highscore", "highscore"},
			{"highscoreTitle", "highscores"},
			{"exitMapMessage", "exit to the main menu?"},
			{"target", "target"},
			{"objectives", "objectives"},
			{"location", "location"},
			{"crimes", "crimes"},
			{"killAllEnemies", "kill all enemies"},
			{"killAllEnemiesSub", "take out all #0# enemies\nin the level"},
			{"collectStash", "collect stashes"},
			{"collectStashSub", "find and open the three\ngang stashes"},
			{"survivalBonus", "survival bonus"},
			{"survivalBonusSub", "finish the level\nwithout dying"},
			{"turf-1", "hoodlum dolls turf"},
			{"turf-2", "misconducts turf"},
			{"turf-3", "heatseekers turf"},
			{"turf-4", "no.1 suspects turf"},
			{"turf-5", "warlords turf"},
			{"scoreSubheading1", "difficulty: easy"},
			{"scoreSubheading2", "difficulty: normal"},
			{"scoreSubheading3", "difficulty: hard"},
			{"scoreSubheading4", "difficulty: insane"},
			{"scoreSubheading5", "difficulty: insane"},

			// In-game banners
			{"message0", "bounty collected"},
			{"message1", "stash collected"},
			{"message2", "stash lost"},
			{"message3", "bounty found"},
			{"message4", "engage"},
			{"message5", "checkpoint"},
			{"message6", "player 1 retired"},
			{"message7", "player 2 retired"},
			{"message8", "secret found"},
			{"revive", "revive"},
			{"reboot", "reboot"},

			// Pause and map pause menus
			{"gamePaused", "game paused"},
			{"resume", "resume"},
			{"restart", "restart"},
			{"quit", "quit"},
			{"options", "options"},
			{"cheatMenu", "cheats"},
			{"cheatMenuUnlocked", "cheat menu unlocked"},
			{"changeCharacter", "change hunter"},
			{"changeCharacterQuestion", "change hunter?"},
			{"levelWillRestart", "the level will restart."},
			{"restartLevelMessage", "restart the level?"},
			{"joinPlayer2", "join player 2"},
			{"kickPlayer2", "remove player 2"},
			{"joinPlayer2Message", "player 2 joins the game?"},
			{"leavePlayer2Message", "player 2 leaves the game?"},
			{"kickPlayer2Message", "remove player 2 from the game?"},
			{"playerJoinPC", "player 2: press #0# to join"},
			{"playerJoinConsole", "player 2: press #0# to join"},
			{"playerLeavePC", "player 2: press #0# to leave"},
			{"playerLeaveConsole", "player 2: press #0# to leave"},
			{"returnToMapGameMessage", "return to the map?"},
			{"exitToMenu", "exit to menu"},
			{"exitToDesktop", "exit to desktop"},
			{"levelSelect", "level select"},
			{"addPlayer2", "add player 2"},

			// Cheats
			{"storyModeOnly", "story mode only"},
			{"godmode", "god mode"},
			{"unlimitedAmmo", "unlimited ammo"},
			{"hideHud", "hide hud"},
			{"startWeapon", "start weapon"},

			// Options
			{"audio", "audio"},
			{"video", "video"},
			{"game", "game"},
			{"controls", "controls"},
			{"language", "language"},
			{"switchcontrols", "switch controls"},
			{"setToDefault", "set to default"},
			{"audioSettings", "audio settings"},
			{"sound", "sound"},
			{"music", "music"},
			{"playcopyrightedmusic", "licensed music"},
			{"videoSettings", "video settings"},
			{"resolution", "resolution"},
			{"fullscreen", "fullscreen"},
			{"crtFilter", "crt filter"},
			{"vsync", "vsync"},
			{"framerate", "frame rate"},
			{"fps", "fps"},
			{"performanceWarning", "this may slow the game down on some computers."},
			{"recommended", "recommended"},
			{"crop", "crop"},
			{"letterbox", "letterbox"},
			{"pillarbox", "pillarbox"},
			{"windowbox", "windowbox"},
			{"warningRestartGame", "the game will restart."},
			{"unappliedSettings", "leave without applying?"},
			{"gameSettings", "game settings"},
			{"autoCover", "auto cover"},
			{"subtitles", "subtitles"},
			{"cameraShake", "camera shake"},
			{"gore", "gore"},
			{"high", "high"},
			{"medium", "medium"},
			{"low", "low"},

			// Controls
			{"p1keyboard", "player 1 keyboard"},
			{"p2keyboard", "player 2 keyboard"},
			{"p1gamepad", "player 1 gamepad"},
			{"p2gamepad", "player 2 gamepad"},
			{"p1touch", "player 1 touch"},
			{"keyboard", "keyboard"},
			{"keyboardSettings", "keyboard settings"},
			{"gamepad", "gamepad"},
			{"gamepadSettings", "gamepad settings"},
			{"assignGamepad", "assign gamepad"},
			{"vibration", "vibration"},
			{"presskeytoassign", "press a key to assign"},
			{"pressbuttontoassign", "press a button to assign"},
			{"left", "left"},
			{"right", "right"},
			{"duck", "duck"},
			{"cover", "cover"},
			{"move", "move"},
			{"jump", "jump"},
			{"shoot", "shoot"},
			{"action", "action"},
			{"throw", "throw"},
			{"dash", "dash"},
			{"pause", "pause"},
			{"start", "start"},
			{"settings", "settings"},
			{"connectController", "connect a controller"},
			{"connectController2", "connect a controller for player 2"},
			{"controllerRequiredTitle", "controller required"},
			{"controllerRequired", "this game needs a controller.\nplease connect one."},
			{"pressAnyButton", "press any button"},
			{"touchInfo", "drag the buttons to move them"},
			{"style", "style"},
			{"standard", "standard"},
			{"arcadeRed", "arcade red"},
			{"arcadeBlue", "arcade blue"},
			{"flip", "flip"},
			{"opacity", "opacity"},
			{"reset", "reset"},
			{"buttonSound", "button sound"},

			// Maneuvers: page texts with key tokens (#L# #R# #U# #N# move, #A# jump, #B# action,
			// #C# shoot, #D# throw, #E# dash)
			{"maneuvers", "maneuvers"},
			{"howTo1", "#L# #R#"},
			{"howToTitle1", "run"},
			{"howToDesc1", "run left and right."},
			{"howTo2", "#A#"},
			{"howToTitle2", "jump"},
			{"howToDesc2", "hold the button to jump higher."},
			{"howTo3", "#N# + #A#"},
			{"howToTitle3", "drop down"},
			{"howToDesc3", "jump down through platforms."},
			{"howTo4", "#N#"},
			{"howToTitle4", "duck"},
			{"howToDesc4", "duck under bullets."},
			{"howTo5", "#C#"},
			{"howToTitle5", "shoot"},
			{"howToDesc5", "hold to keep firing."},
			{"howTo6", "#B#"},
			{"howToTitle6", "kick"},
			{"howToDesc6", "kick enemies, doors and barrels."},
			{"howTo7", "#D#"},
			{"howToTitle7", "throw"},
			{"howToDesc7", "throw your special weapon."},
			{"howTo8", "#E#"},
			{"howToTitle8", "dash"},
			{"howToDesc8", "dash past enemies and bullets."},
			{"howTo9", "#N# + #E#"},
			{"howToTitle9", "slide"},
			{"howToDesc9", "slide into enemies to knock them down."},
			{"howTo10", "#B#"},
			{"howToTitle10", "pick up"},
			{"howToDesc10", "pick up weapons and swap them."},
			{"howTo11", "#U#"},
			{"howToTitle11", "cover"},
			{"howToDesc11", "step into cover in the background."},
			{"howTo12", "#U# + #C#"},
			{"howToTitle12", "shoot from cover"},
			{"howToDesc12", "fire at enemies in the background."},

			// Level complete
			{"levelComplete", "level complete"},
			{"areaComplete", "area complete"},
			{"kills", "kills"},
			{"stashes", "stashes"},
			{"death", "death"},
			{"deaths", "deaths"},
			{"succeeded", "succeeded"},
			{"failed", "failed"},
			{"time", "time"},
			{"score", "score"},
			{"stashCollected", "stash collected"},
			{"creditsCollected", "credits collected"},
			{"bountyReward", "bounty reward"},
			{"continueBonus", "continue bonus"},
			{"specialBonus", "special bonus"},
			{"levelScore", "level score"},
			{"totalScore", "total score"},

			// Continue, game over, highscores
			{"lives", "lives"},
			{"tonysCut", "tony's cut"},
			{"gameover", "game over"},
			{"worldRanking", "world ranking"},
			{"submitScoreTitle", "new highscore"},
			{"finalScore", "final score"},
			{"enterInitials", "enter your initials"},

			// Saving, loading and profile messages
			{"failedLoadInfo", "could not load the game info."},
			{"failedLoadSlot", "could not load the save slot."},
			{"failedLoadHighscore", "could not load the highscores."},
			{"failedLoadCorruptData", "the saved data is damaged and was reset."},
			{"failedSaveInfo", "could not save the game info."},
			{"failedSaveSlot", "could not save the game."},
			{"failedSaveCorruptData", "could not save: the data is damaged."},
			{"failedSaveSpace", "not enough space to save."},
			{"failedDeleteSlot", "could not delete the save slot."},
			{"signedoutMessage", "you were signed out."},
			{"signBackIn", "sign back in"},
			{"signIn", "sign in"},

			// Story intro
			{"intro1", "the city has fallen to the gangs."},
			{"intro2", "the police can't hold the streets"},
			{"intro3", "and the mayor has put a price"},
			{"intro4", "on every gang leader's head."},
			{"intro5", "five gangs rule five turfs,"},
			{"intro6", "and each leader is worth"},
			{"intro7", "a fortune, dead or alive."},
			{"intro10", "it is a job for bounty hunters:"},
			{"intro11", "hunters who work for cash,"},
			{"intro12", "not for the law,"},
			{"intro13", "and who never miss a payday."},
			{"intro14", "three of them take the contract."},
			{"intro15", "their handler finds the targets,"},
			{"intro16", "they do the rest."},
			{"intro17", "one bounty at a time."},
			{"intro18", "the hunt starts tonight."},
			{"intro19", "the gangs are waiting."},
			{"intro20", "time to collect."},

			// Ending
			{"ending1", "the gangs are broken."},
			{"ending2", "every bounty has been collected."},
			{"ending3", "the city is quiet, for now."},

			// Credits
			{"credits1", "game director"},
			{"credits2", "lead programmer"},
			{"credits3", "programming"},
			{"credits4", "art director"},
			{"productionManager", "production manager"},
			{"credits5", "level design"},
			{"credits6", "graphics"},
			{"credits7", "animation"},
			{"credits8", "music"},
			{"credits9", "sound design"},
			{"exclusiveproducer", "executive producer"},
			{"productionmarketing", "production and marketing"},
			{"assistantproduction", "assistant production"},
			{"ideaguy", "original idea"},
			{"credits10", "cast"},
			{"helicopterpilot", "helicopter pilot"},
			{"credits11", "narrator"},
			{"credits12", "police officers"},
			{"credits13", "gang members"},
			{"credits14", "news reporter"},
			{"credits15", "additional voices"},
			{"credits16", "voice direction"},
			{"credits17", "voice recording"},
			{"credits18", "additional art"},
			{"credits19", "additional programming"},
			{"credits25", "additional music"},
			{"credits20", "special thanks"},
			{"credits21", "beta testers"},
			{"credits22", "thanks to"},
			{"credits23", "supported by"},
			{"friendsfamily", "to all our friends and families"},
			{"marketingpr", "marketing and pr"},
			{"qa", "quality assurance"},
			{"localization", "localization"},
			{"credits24", "licensed music"},
			{"published", "published by"},
			{"madeby", "made by"},
			{"allrightsreserved", "all rights reserved."},
		};

		bountyName = new string[][]
		{
			new string[] { "sweet angel", "sid handsome", "bad boy bob", "psychonaught", "troy lawman" },
			new string[] { "tnt randy", "nadja drago", "hard-knock murdoch", "teddy taxman", "unholy goalie" },
			new string[] { "dean dandy", "t-bird the sniper", "the overseer", "sonny rooster", "ringo road rage" },
			new string[] { "the dudson twins", "marlo the mutant", "grandmaster yuudai", "cyra rhodes", "the shogun" },
			new string[] { "the bounty rider", "the centurion", "warlord lieutenant", "warlord general", "the warlord" }
		};

		bountyLocation = new string[][]
		{
			new string[] { "club district", "old town", "harbour front", "city sewers", "police headquarters" },
			new string[] { "railway yard", "shopping mall", "city dump", "fight arena", "unholy hockey club" },
			new string[] { "desert highway", "canyon road", "scrap yard", "truck stadium", "the freeway" },
			new string[] { "the docks", "downtown rooftops", "city museum", "uptown boulevard", "shogun tower" },
			new string[] { "the outskirts", "the old fort", "the barracks", "the war camp", "the warlord keep" }
		};
		for (int a = 0; a < bountyLocation.Length; a++)
		{
			for (int l = 0; l < bountyLocation[a].Length; l++)
			{
				texts.Add("location" + (a + 1) + "-" + (l + 1), bountyLocation[a][l]);
			}
		}

		bountyCrimesSplit = Split(new string[][]
		{
			new string[] { "extortion\nassault", "armed robbery\nvandalism", "racketeering\nassault", "drug dealing\nkidnapping", "corruption\nabuse of power" },
			new string[] { "arson\nbombings", "smuggling\nassault", "illegal dumping\nassault", "tax fraud\nextortion", "assault\nmatch fixing" },
			new string[] { "car theft\nrobbery", "murder\nsniping", "slavery\nextortion", "reckless driving\nvandalism", "road rage\nmanslaughter" },
			new string[] { "robbery\nassault", "bribery\nweapon smuggling", "art theft\nassault", "fraud\nmurder", "leading the gangs\nconspiracy" },
			new string[] { "highway robbery", "warmongering", "raids\nlooting", "raids\nlooting", "warmongering\nconspiracy" }
		});

		bountyRemarksSplit = Split(new string[][]
		{
			new string[] { "runs the clubs for\nthe hoodlum dolls", "loves himself more\nthan his guitar", "hits hard and\nnever listens", "sees things that\nare not there", "a crooked cop with\na whole precinct" },
			new string[] { "likes loud bangs\nand short fuses", "quick and cold,\nnever alone", "drives a garbage truck\nlike a tank", "collects what\nnobody owes him", "guards his club\nlike a goal" },
			new string[] { "a show-off with\nloyal followers", "never misses\nfrom afar", "keeps his workers\nin chains", "rides a monster truck", "rules the freeway" },
			new string[] { "two sisters,\ntwice the trouble", "a mutant with\nfriends in the police", "a master of the sword", "fast on wheels\nand deadly", "the man behind\nall the gangs" },
			new string[] { "leads the warlords'\nriders", "fights like an\nold soldier", "trains the\nwarlords' troops", "commands the\nwarlords' army", "the last of the\ngang leaders" }
		});

		weaponNames = new Dictionary<string, string>
		{
			{"maingun", "main gun"},
			{"shotgun", "shotgun"},
			{"uzi", "uzi"},
			{"m60", "m60"},
			{"ak47", "ak-47"},
			{"m2", "m2 heavy\nmachine gun"},
			{"sawedoff", "sawed-off\nshotgun"},
			{"law", "rocket\nlauncher"},
			{"flamer", "flame\nthrower"},
			{"thumper", "thumper"},
			{"baseball", "baseball\nbat"},
			{"crowbar", "crowbar"},
			{"hockeystick", "hockey\nstick"},
			{"minigun", "minigun"},
			{"aug", "aug"},
			{"pounder", "pounder"},
			{"howitzer", "howitzer"},
			{"grenadelauncher", "grenade\nlauncher"},
			{"blaster", "blaster"},
			{"gatlinglaser", "gatling\nlaser"},
			{"wrench", "wrench"},
			{"autoshotgun", "auto\nshotgun"},
			{"stratocaster", "electric\nguitar"},
			{"katana", "katana"},
			{"katanamono", "mono\nkatana"},
			{"wallgun", "wall gun"},
			{"mac", "machine\npistol"},
			{"arcadegun", "arcade gun"},
		};

		subtitleTexts = new Dictionary<string, string>
		{
			// Tutorial and stash intro (1-1, 1-2)
			{"tutorialCoverUzi", "he's got an uzi!\nget into cover and wait for him to reload."},
			{"tutorialCoverButterFly", "just a knife.\nstep out of cover and take him down."},
			{"stashIntro-Shotgun", "a shotgun! grab it and make some noise."},
			{"stashIntro-Stash", "that's their stash.\nblow it open and take the cash."},

			// Boss intros by area and level
			{"bounty1-1", "you walked into the wrong club, sweetie."},
			{"bounty1-2", "look at me!\nnobody is this handsome and this deadly."},
			{"bounty1-3", "bob doesn't talk. bob breaks things."},
			{"bounty1-4", "the walls are talking...\nand they want you dead."},
			{"bounty1-5", "you're under arrest. permanently."},
			{"bounty2-1", "light it up! everything goes boom!"},
			{"bounty2-2", "you should not have followed me."},
			{"bounty2-3", "time to take out the trash!"},
			{"bounty2-4", "you owe me, hunter. and i always collect."},
			{"bounty2-5", "welcome to my rink.\nnobody scores against me. nobody leaves."},
			{"bounty3-1", "the crowd loves a show. let's give them one."},
			{"bounty3-2", "i have you in my sights."},
			{"bounty3-3", "back to work! and get rid of these hunters!"},
			{"bounty3-4", "you're about to get crushed!"},
			{"bounty3-5", "get off my road!"},
			{"bounty4-1", "two of us, one of you. bad odds, hunter."},
			{"bounty4-2", "the police work for me. you're on your own."},
			{"bounty4-3", "my blade has waited a long time for you."},
			{"bounty4-4", "catch me if you can!"},
			{"bounty4-5", "so you made it to the top. it ends here."},
			{"bounty4-5_1", "you think you can stop my machine?"},
			{"bounty4-5_1b", "fire everything!"},
			{"bounty4-5_2", "no machine this time. just you and me."},
			{"bounty5-1", "the road belongs to the warlords."},
			{"bounty5-2", "stand and fight!"},
			{"bounty5-3", "the warlords never retreat."},
			{"bounty5-4", "my army will crush you."},
			{"bounty5-5", "you have come far, hunter. not far enough."},

			// Hunters' replies at boss fights
			{"bounty1-5Mamba", "a crooked cop is still just a bounty."},
			{"bounty1-5SawJaw", "badge or no badge, you're coming with me."},
			{"bounty1-5MowMan", "the law is what pays."},
			{"bounty2-5Mamba", "let's see you block this."},
			{"bounty2-5SawJaw", "game over, goalie."},
			{"bounty2-5MowMan", "i never liked hockey."},
			{"bounty4-5Mamba", "big machine, big bounty."},
			{"bounty4-5SawJaw", "i'll take it apart piece by piece."},
			{"bounty4-5MowMan", "time to mow it down."},

			// Misconducts intro (2-1)
			{"intro2-1Teddy1", "somebody is in my building without paying."},
			{"intro2-1Bud", "hunters, boss! what do we do?"},
			{"intro2-1Teddy2", "what you're paid for. get them!"},

			// Garbage truck (2-3)
			{"intro2-3Garbage", "out of my way! this truck doesn't brake!"},

			// Heatseekers intro (3-1)
			{"intro3-1Dean1", "zoey, we've got company."},
			{"intro3-1Zoey1", "hunters? here?"},
			{"intro3-1Dean2", "let's give them a proper welcome."},
			{"intro3-1Zoey2", "i'll get the boys."},
			{"intro3-1Dean3", "and make it look good. people are watching."},
			{"intro3-1Zoey3", "they always are, dean."},
			{"intro3-1Dean4", "showtime!"},

			// Ringo (3-5)
			{"intro3-5Ringo1", "you want me? you'll have to catch me first!"},
			{"intro3-5Ringo2", "nobody drives like ringo!"},
			{"intro3-5Ringo3", "eat my dust!"},
			{"intro3-5Mamba", "step on it. he's getting away."},
			{"intro3-5SawJaw", "hang on, this is going to be bumpy."},
			{"intro3-5MowMan", "faster! we're losing him!"},

			// No.1 suspects intro (4-1)
			{"intro4-1Tyler1", "you have the money?"},
			{"intro4-1Cop1", "all of it. as agreed."},
			{"intro4-1Tyler2", "good. now leave before someone sees you."},

			// Police helicopter (4-2)
			{"helicopter-Pilot1", "target spotted on the rooftops."},
			{"helicopter-Tyler1", "then shoot them down!"},
			{"helicopter-Pilot2", "taking her in closer."},
			{"helicopter-Tyler2", "don't let them off this roof!"},
			{"helicopter-Pilot3", "we're taking fire!"},
			{"helicopter-Pilot4", "coming around again!"},

			// Shogun outro (4-5)
			{"outro4-5Shogun1", "you... you don't know what you've done."},
			{"outro4-5Shogun2", "the gangs kept this city in order."},
			{"outro4-5Shogun3", "without me, it will burn."},
			{"outro4-5Mamba1", "the city will manage."},
			{"outro4-5Mamba2", "your order was just another racket."},
			{"outro4-5Mamba3", "whoa, that's a long way down!"},
			{"outro4-5SawJaw1", "i know exactly what i've done."},
			{"outro4-5SawJaw2", "order doesn't come with a price tag."},
			{"outro4-5SawJaw3", "i'm falling!"},
			{"outro4-5MowMan1", "i collected a bounty."},
			{"outro4-5MowMan2", "not my problem. i just get paid."},
			{"outro4-5MowMan3", "aaaaah!"},
			{"outro4-5Tony", "hold on, hunters! tony's got you!"},

			// Computer map briefs, handler lines
			{"BriefMowMan", "mow man. you're late, but you're here."},
			{"BriefJohnSawyer", "john sawyer. good to have you on board."},
			{"BriefAnnaConda", "anna conda. glad you took the job."},
			{"Brief1_0", "first up: the hoodlum dolls.\nthey run the clubs downtown."},
			{"Brief1_1", "five leaders, five bounties. bring them in."},
			{"Brief1_2", "the hoodlum dolls are still out there.\nkeep hunting."},
			{"Brief2_0", "next are the misconducts.\nthugs, smugglers and worse."},
			{"Brief2_1", "they hide in the old industrial district."},
			{"Brief2_2", "watch out for their goalie. he's no joke."},
			{"Brief2_3", "the misconducts are still at large.\nback to work."},
			{"Brief3_0", "the heatseekers.\nthey live for speed and a crowd."},
			{"Brief3_1", "their turf is the highway out of town."},
			{"Brief3_2", "stay off the road if you can."},
			{"Brief3_3", "the heatseekers are still racing around.\ngo get them."},
			{"Brief4_0", "the no.1 suspects.\nthey own the police and the rich."},
			{"Brief4_1", "get through them and you reach the shogun."},
			{"Brief4_2", "the no.1 suspects are still untouched.\nfinish the job."},
			{"Brief5_0", "one gang is left: the warlords."},
			{"Brief5_1", "they are an army. be ready."},
			{"Brief5_2", "the warlords are still standing. end this."},
			{"Brief6_0", "you did it. every bounty is in."},
			{"Brief6_1", "the city owes you, and so do i."},
			{"Brief6_2", "sorry, hunter. loose ends have to be tied up."},
			{"Brief6_3", "goodbye, hunter."},
		};

		// The hunters' replies in the briefs, by the ids ComputerBrief builds from the
		// character name.
		AddBriefReplies("Mamba", new string[] { "about time. who's first?", "consider them caught.", "already on it.", "the misconducts. sounds like fun.", "i'll keep my head down.", "on my way.", "speed doesn't scare me.", "i'll be careful.", "back on the road.", "the police, huh? fine by me.", "i'll find them.", "an army is still just people.", "let's finish it.", "and now the payment.", "wait, what are you doing?", "no!" });
		AddBriefReplies("SawJaw", new string[] { "let's get to work.", "they won't know what hit them.", "i'm on it.", "misconducts. got it.", "a goalie? really?", "i'll take care of it.", "highway. got it.", "right.", "heading out.", "so the law is bought. figures.", "then that's where i'm going.", "i've fought armies before.", "then let's end this.", "thanks. and the money?", "hey, put that down!", "no!" });
		AddBriefReplies("MowMan", new string[] { "where's the money?", "five bounties, five paydays.", "still hunting.", "more work, more cash.", "i'm not scared of a goalie.", "fine.", "cars. great.", "i'll walk.", "fine, i'm going.", "cops, crooks, all the same to me.", "shogun. big bounty.", "armies pay well.", "let's go.", "finally, the money.", "what is this?", "no!" });
	}

	/// <summary>
	/// The reply ids for one hunter, in the order ComputerBrief asks for them.
	/// </summary>
	private void AddBriefReplies(string inCharacter, string[] inLines)
	{
		string[] ids = new string[] { "1_0", "1_1", "1_2", "2_0", "2_1", "2_2", "3_0", "3_1", "3_2", "4_0", "4_1", "5_0", "5_1", "6_0", "6_1", "6_2" };
		for (int i = 0; i < ids.Length; i++)
		{
			subtitleTexts.Add(inCharacter + ids[i], inLines[i]);
		}
	}

	private static string[][][] Split(string[][] inTexts)
	{
		string[][][] split = new string[inTexts.Length][][];
		for (int a = 0; a < inTexts.Length; a++)
		{
			split[a] = new string[inTexts[a].Length][];
			for (int l = 0; l < inTexts[a].Length; l++)
			{
				split[a][l] = inTexts[a][l].Split('\n');
			}
		}
		return split;
	}

	/// <summary>
	/// Chooses the language; false for a language the menu does not offer. The texts stay
	/// English, the font follows the language.
	/// </summary>
	public bool Load(string inLanguage)
	{
		if (System.Array.IndexOf(languages, inLanguage) < 0)
			return false;
		language = inLanguage;
		loaded = true;
		main.gfx.SetLanguage(language);
		return true;
	}

	public void LoadDefaultLanguage()
	{
		Load("english");
	}

	/// <summary>
	/// The text for a key; a key without a text gives the key itself.
	/// </summary>
	public string GetString(string inEnding)
	{
		string text;
		if (texts.TryGetValue(inEnding, out text))
			return text;
		return inEnding;
	}

	/// <summary>
	/// The subtitles of a voice line, or null for a line that has none.
	/// </summary>
	public Subtitle[] GetSubtitle(string inId)
	{
		string text;
		if (!subtitleTexts.TryGetValue(inId, out text))
			return null;
		return new Subtitle[] { new Subtitle(0f, SubtitleTime, text) };
	}

	public string GetWeaponName(string inWeapon)
	{
		string name;
		if (weaponNames.TryGetValue(inWeapon, out name))
			return name;
		return inWeapon;
	}
}
