/*
 * Builds a fixed table of named animation entries and returns them by name. The constructor calls
 * Add once per entry, and Add wraps the integer array and the display settings (graphics name,
 * layer, sorting order, move flag, hit rectangle, start-at-kill flag) in a new AnimData stored
 * under the name. Add is private, so only the constructor fills the dictionary, and the table is
 * complete once the constructor returns. GetAnimData then looks a name up and returns the stored
 * AnimData, or logs a warning and returns null when the name was never added. The integer arrays
 * are stored exactly as written here; this class reads none of their values.
 */
using System.Collections.Generic;
using UnityEngine;



/// <summary>
/// Plain C# class rather than a component, so it is created with new and needs a Main instance.
/// Each instance rebuilds the whole table in its constructor.
/// </summary>
public class AnimValues
{
	Main main;
	/// <summary>
	/// Keyed by the first argument of Add, using the default string comparer, so lookups must match
	/// case and spelling exactly. It is filled only during construction.
	/// </summary>
	Dictionary<string, AnimData> anims;

	/// <summary>
	/// Marked serializable so Unity's serializer and Inspector can handle AnimData instances. All
	/// of its fields are types Unity can serialize: int[], string, int, bool and Rect.
	/// </summary>
	[System.Serializable]
	public class AnimData
	{
		/// <summary>
		/// The array given to Add is stored by reference, not copied. A change made through either
		/// reference shows up in the other, and every call here passes a freshly created array.
		/// </summary>
		public int[] anim;
		/// <summary>
		/// Taken from the second argument of Add. Many keys share one value, such as "fx",
		/// "area1anim" or "level_1-4".
		/// </summary>
		public string gfxName;
		/// <summary>
		/// Defaults to "Level" through Add. Some calls pass "Walls", "Enemies2", "Default" or
		/// "Effects" instead.
		/// </summary>
		public string layer;
		/// <summary>
		/// Defaults to 10 through Add. The explicit values passed here range from -20 up to 10050.
		/// </summary>
		public int sorting;
		/// <summary>
		/// Set by the fourth argument of Add. Entries with true write their arrays as groups of
		/// four values, such as 336,3,0,0, where most other entries write pairs.
		/// </summary>
		public bool move;
		/// <summary>
		/// Defaults to new Rect(), which has zero x, y, width and height. A few calls pass explicit
		/// x, y, width and height, e.g. Rect(0,0,19,27) for area1parkingsign.
		/// </summary>
		public Rect hitRect;
		/// <summary>
		/// The seventh argument of Add, false unless given. For example, area1parkingsign sets it
		/// together with its Rect(0,0,19,27).
		/// </summary>
		public bool startAtKill;
	}
	/// <summary>
	/// Fills the table with one Add call per entry. The order of the calls does not affect lookups.
	/// If any name is repeated, Dictionary.Add throws and construction fails before the remaining
	/// entries are added.
	/// </summary>
	public AnimValues(Main inMain)
	{
		main = inMain;
		// The dictionary must exist before the first Add call, because Add writes straight into
		// it.
		anims = new Dictionary<string, AnimData>();


		//Level
		Add("LevelDone", "LevelDone", new int[] {	0,20,
													1,6,
													2,6,
                                                    3,6,
                                                    4,6,
                                                    5,6
		});

		//fx
		Add("feather01", "fx", new int[] {	336,3,0,0,
											330,3,7,-6,
											330,3,13,-12,
											338,4,16,-15,
											335,4,18,-17,
											341,3,24,-18,
											340,3,25,-15,
											342,3,23,-15,
											-2,0,0,0
										  }, true);

		// Like the other feather entries, it sets move to true and ends with a -2,0,0,0 group. Its
		// fourth values fall to -23 and then climb back to -16 in the last group.
		Add("feather02", "fx", new int[] {	332,3,0,0,
											332,2,2,-6,
											333,3,2,-12,
											334,4,3,-15,
											341,4,5,-21,
											342,3,7,-23,
											340,4,6,-22,
											330,3,5,-21,
											336,4,3,-19,
											341,3,0,-18,
											342,2,-1,-16,
											-2,0,0,0
										  }, true);

		// Twelve groups come before the closing -2 group. The third values rise from 0 to 31, dip
		// to 26 and 27 in the middle, and end with three groups at 31.
		Add("feather03", "fx", new int[] {	335,2,0,0,
											335,2,9,-3,
											335,2,15,-5,
											336,2,24,-8,
											340,4,28,-10,
											337,4,31,-13,
											338,4,27,-16,
											339,4,26,-13,
											340,4,29,-13,
											337,3,31,-15,
											341,4,31,-12,
											342,2,31,-11,
											-2,0,0,0
										  }, true);

		// Eight groups come before the closing -2 group. After the opening 0,0, the fourth values
		// stay between -10 and -3.
		Add("feather04", "fx", new int[] {	335,2,0,0,
											336,2,7,-3,
											337,3,9,-7,
											338,4,5,-10,
											339,4,6,-7,
											340,4,8,-8,
											341,4,9,-6,
											342,4,13,-5,
											-2,0,0,0
										  }, true);

		// Unlike feather01 to feather04, its first group starts at 1,-10 rather than 0,0. Its
		// fourth values keep falling to -38.
		Add("feather05", "fx", new int[] {	332,3,1,-10,
											337,3,1,-18,
											338,2,-3,-22,
											339,3,-2,-24,
											340,3,-1,-36,
											342,3,1,-38,
											-2,0,0,0
										  }, true);
		// Only five groups come before the terminator. It starts at 6,-1, and its third values
		// rise steadily to 18.
		Add("feather06", "fx", new int[] {	336,3,6,-1,
											340,3,12,-2,
											337,3,15,0,
											333,2,17,-1,
											334,2,18,-2,
											-2,0,0,0
										  }, true);
		// Fourteen groups come before the terminator. It is the only feather entry with a second
		// value of 1, in the 342,1 group.
		Add("feather07", "fx", new int[] {	330,2,3,-3,
											330,2,10,-10,
											335,3,12,-12,
											342,1,18,-14,
											337,3,20,-10,
											340,3,18,-8,
											339,3,15,-8,
											338,3,15,-4,
											336,3,19,-7,
											337,3,23,-10,
											338,3,19,-8,
											336,3,17,-6,
											341,3,13,-6,
											331,3,11,-7,
											-2,0,0,0
										  }, true);
		// Its first values come from 396 to 407 rather than the 330 to 342 range of the other
		// feathers. It has 22 groups, and its fourth values turn positive late and reach 19.
		Add("feather08", "fx", new int[] {	396,3,0,0,
											397,3,1,-4,
											398,3,5,-3,
											399,5,11,-6,
											399,5,12,-7,
											399,5,12,-6,
											398,3,5,-3,
											400,3,3,-6,
											400,3,2,-7,
											398,3,5,-1,
											399,5,11,-4,
											399,5,12,-5,
											396,5,12,-2,
											401,5,7,3,
											402,5,2,3,
											402,5,1,2,
											403,5,4,7,
											404,5,9,11,
											405,5,14,9,
											406,5,15,13,
											405,5,13,16,
											407,5,9,19,
											-2,0,0,0
										  }, true);

		//ricochet
		Add("ricochet01", "fx", new int[] {	54,3,0,0,
											351,2,8,-8,
											352,2,16,-16,
											351,2,24,-24,
											58,2,32,-32,
											61,1,36,-36,
											-2,0,0,0
										  }, true);

		// Its third values grow slowly from 0 to 11 while the fourth values fall to -37. Eight
		// groups come before the -2 group.
		Add("ricochet02", "fx", new int[] {	55,4,0,0,
											353,2,0,-4,
											353,2,2,-6,
											353,2,5,-15,
											58,3,8,-26,
											58,3,9,-31,
											60,3,10,-34,
											61,2,11,-37,
											-2,0,0,0
										  }, true);

		// Six groups end at 20,-21. The fourth value jumps from -8 to -19 between the 58 and 60
		// groups.
		Add("ricochet03", "fx", new int[] {	57,4,0,0,
											354,3,4,-2,
											354,2,12,-6,
											58,3,15,-8,
											60,3,18,-19,
											61,2,20,-21,
											-2,0,0,0
										  }, true);

		// Only four groups come before the terminator. The third values step by 14, 9 and 7, from
		// 0 to 30.
		Add("ricochet04", "fx", new int[] {	54,3,0,0,
											351,2,14,-14,
											354,2,23,-20,
											61,2,30,-22,
											-2,0,0,0
										  }, true);

		// Three groups whose third and fourth values mirror each other: 0,0, then 6,-6, then
		// 13,-13.
		Add("ricochet05", "fx", new int[] {	56,3,0,0,
											60,3,6,-6,
											61,2,13,-13,
											-2,0,0,0
										  }, true);

		// Both groups carry 0,0 as third and fourth values, so move being true changes nothing in
		// them.
		Add("ricochet06", "fx", new int[] {	54,3,0,0,
											58,2,0,0,
											-2,0,0,0
										  }, true);

		// Unlike ricochet01 to ricochet06, its third values go negative, to -11 and then -18. Its
		// fourth values also fall.
		Add("ricochet07", "fx", new int[] {	359,3,0,0,
											357,2,-11,-3,
											367,2,-18,-5,
											-2,0,0,0
										  }, true);

		// The third and fourth values stay equal for the first four groups (0, 3, 9, 15) and end
		// at 23,21, all positive.
		Add("ricochet08", "fx", new int[] {	56,3,0,0,
											358,2,3,3,
											358,2,9,9,
											358,2,15,15,
											357,2,23,21,
											-2,0,0,0
										  }, true);

		// Its third values climb 1, 7, 13 while the fourth values fall -2, -12, -23.
		Add("ricochet09", "fx", new int[] {	55,3,0,0,
											356,2,1,-2,
											356,2,7,-12,
											61,2,13,-23,
											-2,0,0,0
										  }, true);

		// Its fourth values are positive and rise 0, 3, 6, 8, 11, 13 while the third values reach
		// 29.
		Add("ricochet10", "fx", new int[] {	56,3,0,0,
											357,2,6,3,
											357,2,12,6,
											357,2,16,8,
											367,2,22,11,
											61,2,29,13,
											-2,0,0,0
										  }, true);

		// Ten groups. After the first, each group adds 3 to the third value and subtracts 3 from
		// the fourth, going from 0,0 to 27,-27. Every second value after the first is 1.
		Add("ricochet11", "fx", new int[] {	58,3,0,0,
											58,1,3,-3,
											58,1,6,-6,
											59,1,9,-9,
											59,1,12,-12,
											60,1,15,-15,
											60,1,18,-18,
											61,1,21,-21,
											61,1,24,-24,
											61,1,27,-27,
											-2,0,0,0
										  }, true);

		// Its fourth values stay at 0 until the last group's 1, while the third values climb to
		// 50.
		Add("ricochet12", "fx", new int[] {	57,3,0,0,
											364,2,6,0,
											365,2,19,0,
											366,2,33,0,
											367,2,42,0,
											61,2,50,1,
											-2,0,0,0
										  }, true);

		// The groups step along the diagonal by 9, 18 and 9, from 0,0 to 36,-36.
		Add("ricochetbig1", "fx", new int[] {	360,3,0,0,
												361,2,9,-9,
												362,2,27,-27,
												363,2,36,-36,
												-2,0,0,0
										  }, true);

        //sparks
		Add("globalspark", "fx", new int[] {412,2,
											10001,1,
											413,2,-1,2,
											414,2,
											415,2,
											416,2,
											417,2,
											416,2,
											418,3,
											419,3,
											-1,90
										  });

		Add("globalspark1", "fx", new int[] {412,2,
											10001,1,
											413,2,-1,2,
											414,2,
											415,2,
											416,2,
											417,2,
											416,2,
											418,3,
											419,3,
											10001,1,
											-2,0
										  });

		// The trailing comma after 419,2 is allowed in a C# array initializer and adds no element,
		// so the array holds 18 values, or nine pairs.
		Add("globalspark2", "fx", new int[] {416,2,-1,2,
											10001,1,
											-1,2,
											414,2,
											-1,30,
											10001,1,
											-1,20,
											419,2,
										  });

		// The first two groups both sit at 0,0. Only the third and fourth groups move, to 10,1 and
		// 17,5.
		Add("sparkhit", "fx", new int[] {	408,3,0,0,
											409,3,0,0,
											410,3,10,1,
											411,3,17,5,
											-2,0,0,0
										  }, true);


		//sidewalk
		Add("slidesmoke", "fx", new int[] {	373,4,0,0,
											374,4,-5,1,
											375,4,-8,1,
											376,4,-14,2,
											377,4,-19,3,
										    -2,0,0,0
										  }, true);

		// Its graphics name is "level_2-1" rather than "fx". Its six second values sum to 54
		// (8+12+8+6+12+8).
		Add("intronadja", "level_2-1", new int[] {	63,8,
													64,12,
													65,8,
													66,6,
													67,12,
													68,8}
										  );

		// The first values go 69, 70, 71 and back to 70, each with 8, for a total of 32.
		Add("introrandyidle", "level_2-1", new int[] {	69,8,
														70,8,
														71,8,
														70,8}
										  );

		// Five consecutive first values, 72 to 76, each with 10, for a total of 50.
		Add("introrandyturn", "level_2-1", new int[] {	72,10,
														73,10,
														74,10,
														75,10,
														76,10}
										  );

		// After 77 the first values climb from 79 to 82 and come back down to 79. There are eight
		// pairs, each with 8.
		Add("introrandyskate", "level_2-1", new int[] {	77,8,
														79,8,
														80,8,
														81,8,
														82,8,
														81,8,
														80,8,
														79,8}
										  );


		
		//shoguncrate
		Add("fxricobehind1", "fx", new int[] {706,2,
											707,2,
											708,4,
											709,2,
											710,2,
											711,1,
											-1,30});

		// The same as fxricobehind1 except that its closing -1 pair carries 20 instead of 30.
		Add("fxricobehind2", "fx", new int[] {706,2,
											707,2,
											708,4,
											709,2,
											710,2,
											711,1,
											-1,20});

		// The same shape of second values as fxricobehind1, using 712 to 717, except that the
		// third pair has 3 instead of 4. It closes with -1,15.
		Add("fxricobehind3", "fx", new int[] {712,2,
											713,2,
											714,3,
											715,2,
											716,2,
											717,1,
											-1,15});

		// The same six pairs as fxricobehind3, but the -1 pair is moved to the front and carries
		// 20.
		Add("fxricobehind4", "fx", new int[] {-1,20,
											712,2,
											713,2,
											714,3,
											715,2,
											716,2,
											717,1
										  });

		//birdidle1
		Add("birdidle1", "fx", new int[] {	674,60,
											675,10,
											676,10,
											678,30,
											679,10,
											680,10,
											678,10,
											674,30,
											675,5,
											677,40,
											674,120,
											675,10,
											676,10,
											678,5,
											679,5,
											680,5,
											678,5,
											679,3,
											680,3,
											678,5,
											679,3,
											680,2,
											678,2,
											679,2,
											680,2,
											678,2,
											679,3,
											680,3,
											676,3,
											678,2,
											681,2,
											676,2,
											678,2,
											681,2,
											676,2,
											678,3,
											681,4,
											676,6,
											675,8,
											674,20,
											675,40,
											676,2,
											678,50,
											679,2,
											680,3,
											678,60,
											674,20,
											675,20,
											677,5});

		//birdfly1 dep
		Add("birdfly1", "fx", new int[] {	684,7,
											685,8,
											686,7,
											687,6,
											688,6
										  });
		// The same first values as birdfly1 (684 to 688), but its second values sum to 19
		// (3+5+5+3+3) instead of birdfly1's 34.
		Add("birdfly2", "fx", new int[] {	684,3,
											685,5,
											686,5,
											687,3,
											688,3
										  });
		// The same five first values again, with second values summing to 12 (2+3+3+2+2).
		Add("birdfly3", "fx", new int[] {	684,2,
											685,3,
											686,3,
											687,2,
											688,2
										  });

		//idlebirdtakeoff dep
		Add("birdtakeoff", "fx", new int[] {	674,60,
												682,8,
												683,6,
												684,5,
												685,5,
												686,5,
												687,5,
												688,5,
												684,5,
												685,5,
												686,5,
												687,5,
												688,5,
												684,5,
												685,5,
												686,5,
												687,5,
												688,5
											});


		//tomahawk
		Add("tomahawktest", "fx", new int[] {	-1,60,
												689,5,
												690,5,
												691,5,
												692,5,
												693,4,
												694,3
											});


		//zeppelinscreen1
		Add("zeppelinscreen", "area4anim", new int[] {	-1,30,
														51,5,
														52,5,
														53,5,
														54,5,
														55,5,
														56,5,
														57,5,
														58,5,
														59,5,
														60,5,
														61,5,
														62,5,
														63,5,
														64,5,
														65,2,
														64,2,
														65,2,
														64,2,
														65,2,
														64,2,
														66,60
													});

		//zeppelinlights1
		Add("zeppelinlights1", "area4anim", new int[] {	-1,60,
														67,5,
														-1,10,
														67,5}
		                                            );

		//zeppelinlights2
		Add("zeppelinlights2", "area4anim", new int[] {	-1,30,
														68,5,
														-1,10,
														68,5,
														-1,30}
		                                            );

		//zeppelinlights34
		Add("zeppelinlights3", "area4anim", new int[] {	-1,40,
														69,20});

		// Uses 69 like zeppelinlights3. Its second values total 60 (30+10+10+10), the same as
		// zeppelinlights3's 40+20.
		Add("zeppelinlights4", "area4anim", new int[] {	-1,30,
														69,10,
														-1,10,
														69,10});

		// The shortest of the 69 series: a -1,10 pair and a 69,10 pair, totalling 20.
		Add("zeppelinlights5", "area4anim", new int[] {	-1,10,
														69,10});

		//blood fx
		Add("fxblooda", "fx", new int[] {	436,5,
											437,5,
											438,7,
											439,5,
											698,5,
											699,5}
		                                            );

		// The same second values as fxblooda (5,5,7,5,5,5). Its last two first values, 700 and
		// 701, follow right after fxblooda's 698 and 699.
		Add("fxbloodb", "fx", new int[] {	440,5,
											441,5,
											442,7,
											443,5,
											700,5,
											701,5}
		                                            );

		// Every second value is 5. Its closing 702 and 703 continue the 698 to 705 run shared by
		// the four blood entries.
		Add("fxbloodc", "fx", new int[] {	428,5,
											429,5,
											430,5,
											431,5,
											702,5,
											703,5}
		                                            );

		// Its body 432 to 435 follows right after fxbloodc's 428 to 431, and it closes with 704
		// and 705.
		Add("fxbloodd", "fx", new int[] {	432,5,
											433,5,
											434,5,
											435,5,
											704,5,
											705,5}
		                                            );


		//fires
		Add("bladerunnerfire1", "area3anim", new int[] {69,8,
														70,8,
														71,8,
														72,8,
														73,8,
														74,8,
														75,8,
														76,8,
														77,8,
														78,8,
														79,8,
														94,8,
														95,8,
														96,8,
														97,8,
														98,5,
														99,5,
														-1,50
		                                            });

		// The same pairs as bladerunnerfire1 from 72 onward, wrapped in -1,38 and -1,36, so the
		// second values still total 180 (38+64+32+10+36). The false, new Rect(), false arguments
		// only repeat Add's defaults so that layer and sorting can be passed by position. The
		// sorting order becomes 20.
		Add("bladerunnerfire2", "area3anim", new int[] {-1,38,
														72,8,
														73,8,
														74,8,
														75,8,
														76,8,
														77,8,
														78,8,
														79,8,
														94,8,
														95,8,
														96,8,
														97,8,
														98,5,
														99,5,
														-1,36
		                                            }, false, new Rect(), false, "Level", 20);

		// Starts at 74, with -1,68 in front and -1,22 behind, again totalling 180
		// (68+48+32+10+22). The sorting order is 30.
		Add("bladerunnerfire3", "area3anim", new int[] {-1,68,
														74,8,
														75,8,
														76,8,
														77,8,
														78,8,
														79,8,
														94,8,
														95,8,
														96,8,
														97,8,
														98,5,
														99,5,
														-1,22
		                                            }, false, new Rect(), false, "Level", 30);


		// Its second values also total 180 (2+4+60+10+10+94), the same as the bladerunnerfire
		// entries.
		Add("bladerunnerchimney", "area3anim", new int[] {68,2,
														67,4,
														66,60,
														67,10,
														68,10,
														-1,94
		                                            });

		// The same second values as bladerunnerchimney (total 180), using 117 to 119 in mirrored
		// order.
		Add("bladerunnerhouse1", "area3anim", new int[] {117,2,
														118,4,
														119,60,
														118,10,
														117,10,
														-1,94
		                                            });

		// Identical in shape to bladerunnerhouse1, shifted to 120 to 122, with a total of 180.
		Add("bladerunnerhouse2", "area3anim", new int[] {120,2,
														121,4,
														122,60,
														121,10,
														120,10,
														-1,94
		                                            });


		// Fifteen pairs of 8 (100 to 114) give 120, plus 5+5 and the closing -1,50, for 180. It
		// lines up with the other bladerunner entries.
		Add("bladerunnerfiresmall", "area3anim", new int[] {100,8,
															101,8,
															102,8,
															103,8,
															104,8,
															105,8,
															106,8,
															107,8,
															108,8,
														    109,8,
														    110,8,
															111,8,
															112,8,
															113,8,
															114,8,
															115,5,
															116,5,
															-1,50
		                                                 });


		//crossover1
		Add("dronesbg1", "area4anim", new int[] {116,35,
												117,4,
												116,25,
												118,4,
												116,10,
												118,4
		                                    });


        //area1

        //roofvent
        Add ("area1roofvent", "area1anim", new int[] {	26, 6,
														27, 4, 
														28, 4,
														29, 6,
														30, 6,
														29, 6,
														30, 6,
														29, 6,
														30, 6,
														29, 6,
														30, 6,
														28, 6,
														27, 6,
														26, 90,
														27, 4, 
														28, 4,
														29, 6,
														30, 6,
														29, 6,
														30, 6,
														29, 6,
														30, 6,
														29, 6,
														30, 6,
														29, 6,
														30, 6,
														29, 6,
														30, 6,
														28, 6,
														27, 6
		                                            });


		//stashsign
		Add("area1stashsign", "area1anim", new int[] {	42,12,
														43,12,
														44,12,
														45,12
		                                            });


		//neonarm
		Add("area1neonarm", "area1anim", new int[] {	-1,20,
														34,6,
														35,6,
														36,6,
														37,6,
														38,20,
														37,20,
														38,20,
														37,20,
														38,20,
														37,20,
														38,20,
														37,20,
														36,6,
														35,6,
														34,6
		                                            });

		//bigfan
		Add("area1bigfan", "area1anim", new int[] {	10,4,
														11,4,
														12,4
		                                            });


		//fan01
		Add("area1fan01", "area1anim", new int[] {	13,6,
													14,6,
													15,6
		                                            });

		//area1fan02
		Add("area1fan02", "area1anim", new int[] {	16,6,
													17,6,
													18,6,
													19,6,
													20,6,
													21,6,
													22,6,
													23,6,
													24,6,
													25,6
		                                            });

		//area1fan03
		Add("area1fan03", "area1anim", new int[] {	21,6,
													22,6,
													23,6,
													24,6,
													25,6,
													16,6,
													17,6,
													18,6,
													19,6,
													20,6
		                                            });


		// Ten consecutive first values, 0 to 9, each with 6, for a total of 60.
		Add("area1windowfire", "area1anim", new int[] {	0,6,
														1,6,
														2,6,
														3,6,
														4,6,
														5,6,
														6,6,
														7,6,
														8,6,
														9,6
		                                            });

		//area1lidtwirl
		Add("area1lidtwirl", "area1anim", new int[] {31,8,
														32,8,
														33,8,
														31,6,
														32,6,
														33,6,
														-2,0
		                                            }, false, new Rect(), false, "Walls", -10);

		//area1bluelamp
		Add("arae1bluelamp", "area1anim", new int[]{39, 30,
														-1, 1,
														39, 2,
														-1, 3,
														39, 2,
														-1, 5,
														39, 6,
														-1, 2,
														39, 4,
														-1, 8,
														39, 20,
														-1, 5,
														39, 2,
														-1, 5,
														39, 3,
														-1, 1
		                                            });

													
		//gaargedoor
		Add("area1garagedoor", "area1anim", new int[]{41,12,
														-2,0
		                                            });

		// A single pair with second value 1000. The first value 40 is not used by area1garagedoor,
		// which uses 41.
		Add("area1garageidle", "area1anim", new int[]{40,1000});


		//area1hiddenhint
		Add("area1hiddenhint", "area1anim", new int[]{69,4,0,0,
														70,6,10,-3,
														71,3,21,-4,
														-1,120,0,0,
		                                            }, true);
		// Three groups of 4, with the third placed at 59,0, then a -1,240 group. The trailing
		// comma after the last group adds no element.
		Add("area1hiddenhintv2", "area1anim", new int[]{87,4,0,0,
														88,4,0,0,
														89,4,59,0,
														-1,240,0,0,
		                                            }, true);
		// Every value matches area1hiddenhintv2 except that the first values are 4 higher (91, 92,
		// 93 instead of 87, 88, 89).
		Add("area1hiddenhintv3", "area1anim", new int[]{91,4,0,0,
														92,4,0,0,
														93,4,59,0,
														-1,240,0,0,
									}, true);
		

		//neoncoke
		Add("area1coke", "area1anim", new int[]{
													84,4,85,4,86,4,-1,30,
													46,30,47,30,48,30,-1,30,
													46,30,47,30,48,30,
													84,4,85,4,86,4,-1,30,
													46,30,47,30,48,30,-1,30,
													46,30,47,30,48,30,
													84,4,85,4,86,4,-1,30,
													49,10,50,10,51,10,52,10,53,10,46,30,47,30,48,30,-1,30,
													46,30,47,30,48,30
		});

		//copsiren
		Add("area1copsiren", "area1anim", new int[]{
													56,7,
													57,7,
													58,7,
													59,7,
													60,7,
													61,7
		});
		
		// The pattern -1,7 / x,14 / -1,7 / y,14, using 63 and 62.
		Add("area1copsiren2", "area1anim", new int[]{
													-1, 7,
													63, 14,
													-1, 7,
													62, 14
		});
		// The same pattern as area1copsiren2, using 65 and 64.
		Add("area1copsiren3", "area1anim", new int[]{
													-1, 7,
													65, 14,
													-1, 7,
													64, 14
		});

		//windowclose
		Add("area1windowclose", "area1anim", new int[]{
															102,7,
															103,7,
															73,7,
															74,7,
															-2, 1000
		});

		//windowshut
		Add("area1windowshut", "area1anim", new int[]{72,1000});

		//windowlight
		Add("area1windowlight", "area1anim", new int[]{76,1000});


		//windowoff
		Add("area1windowoff", "area1anim", new int[]{
															-1,4,
															76,4,
															-2, 1000
		});

		//windowoff2
		Add("area1windowoff2", "area1anim", new int[]{75,1,
														-2,1000
		});


		//windowdark
		Add("area1windowdark", "area1anim", new int[]{75,1000});

		//garagegraff
		Add("area1garagegraff", "area1anim", new int[]{99,18,
														100,10,
														101,8,
														104,8,
														105,10,
														-2,0
		});

		// A single pair whose first value 99 matches the opening pair of area1garagegraff.
		Add("area1garagegraffidle", "area1anim", new int[]{99,1000});

		//barrelreaction
		Add("area1barrelidle", "area1anim", new int[]{78,1000});
		// Four pairs of 5 (79 to 82) lead to 83,1000. area1barrelidle uses 78.
		Add("area1barrelreact", "area1anim", new int[]{79,5,
														80,5,
														81,5,
														82,5,
														83, 1000
		});


		//dog1
		Add("area1dog1idle", "area1anim", new int[]{106, 10,
													107, 10,
													108, 15,
													107, 5,
													106, 5,
													107, 10,
													108, 15,
													107, 8,
													106, 30,
													107, 8,
													108, 45,
													107, 8
		});


		// Five pairs of 8, then -1,60, and a closing -2,1000.
		Add("area1dog1react", "area1anim", new int[]{
														109, 8,
														110, 8,
														111, 8,
														122, 8,
														123, 8,
														-1, 60,
														-2, 1000
		});


		//jam sign
		Add("area1parkingsign0", "area1anim", new int[]{153,1000});
		// Uses Rect(0,0,19,27) with start-at-kill set, while layer and sorting keep the defaults
		// "Level" and 10. Each line holds three pairs, and area3parkingsign repeats this array
		// with every first value raised by 28.
		Add("area1parkingsign", "area1anim", new int[]{
													154,2, 155,2, 156,2,
													153,2, 154,5, 155,5,
													156,5, 153,5, 154,7,
													155,7, 156,7, 153,7,
													154,10,
													156,14,
													155,1000,
		}, false, new Rect(0,0,19,27), true);


		//area1Riot

		Add("area1riotarcade", "level_1-1", new int[] {122, 1000});
		// The single pair 16,1000 sits on "Walls" with sorting order 5. The false, new Rect(),
		// false arguments are Add's defaults, repeated so that the later arguments can be given by
		// position.
		Add("area1copcarsort", "level_1-1", new int[] {16, 1000}, false, new Rect(), false, "Walls", 5);
		// Its second values sum to 103 (60+4+2+2+30+5).
		Add("area1lightflick", "level_1-1", new int[] {	52,60,
														-1,4,
														52,2,
														-1,2,
														52,30,
														-1,5
		});
		// Two pairs, 53,4 and 54,4. area1rotor2 lists them in the opposite order.
		Add("area1rotor1", "level_1-1", new int[] {53,4,54,4});
		// The same two pairs as area1rotor1, swapped, so it starts at 54.
		Add("area1rotor2", "level_1-1", new int[] {54,4,53,4});

		// Its second values total 322 (12+12+12+160+10+8+8+100). The 79,160 pair is the longest.
		Add("area1helicop1", "level_1-1", new int[] {	76,12,
														77,12,
														78,12,
														79,160,
														78,10,
														77,8,
														76,8,
														75,100
		});

		// Its second values shrink 30, 15, 9, 6 before 80,60, for a total of 120.
		Add("area1helicop2", "level_1-1", new int[] {	81,30,
														82,15,
														83,9,
														84,6,
														80,60
		});

		// The move groups go from -4,7 to 34,27. The third value rises by 2 and the fourth by 1
		// per group, up to 24,21, then by uneven steps. A -1 group and 93 at 35,14 follow. It is
		// drawn on "Enemies2" at the default sorting order 10.
		Add("area1helicargo1", "level_1-1", new int[]{  85, 3, -4, 7,
														85, 3, -2, 8,
														85, 3, 0, 9,
														85, 3, 2, 10,
														85, 3, 4, 11,
														85, 3, 6, 12,
														85, 3, 8, 13,
														85, 3, 10, 14,
														85, 3, 12, 15,
														85, 3, 14, 16,
														85, 3, 16, 17,
														85, 3, 18, 18,
														86, 3, 20, 19,
														87, 3, 22, 20,
														88, 3, 24, 21,
														89, 3, 27, 24,
														90, 3, 29, 26,
														91, 3, 31, 27,
														92, 3, 34, 27,
														-1, 3, 0, 0,
														93, 3, 35, 14,
														-1, 57, 0, 0
		},true, new Rect(), false, "Enemies2");


		// Starts with a -1,36 group, then third values from -39 up to -6 and fourth values from -1
		// up to 6. It closes with 85,60 at -6,6 on "Enemies2".
		Add("area1helicargo2", "level_1-1", new int[]{-1, 36, 0, 0,
														94, 3, -39, -1,
														95, 3, -36, -1,
														96, 3, -33, -1,
														97, 3, -28, -1,
														85, 3, -22, -2,
														85, 3, -18, 0,
														85, 3, -14, 2,
														85, 3, -10, 4,
														85, 60, -6, 6
		},true, new Rect(), false, "Enemies2");



		// Moves back and forth between 39, 40 and 41. The second values range from 8 to 180.
		Add("area1arrested01", "level_1-1", new int[] {	39,20,
														40,10,
														41,90,
														40,10,
														39,180,
														40,8,
														41,60,
														40,8
		});

		// Four pairs, 42, 43, 44 and back to 43. Their second values sum to 86.
		Add("area1arrested02", "level_1-1", new int[] {	42,30,
														43,14,
														44,30,
														43,12
		});

		// 45,180 followed by 46, 47 and 46 at 12 each.
		Add("area1arrested03", "level_1-1", new int[] {	45,180,
														46,12,
														47,12,
														46,12
		});

		// Alternates 48 and 50, each followed by 49,12. The second values total 344.
		Add("area1arrested04", "level_1-1", new int[] {	48,140,
														49,12,
														50,180,
														49,12
		});

		// Two pairs of 120: -1 first, then 51.
		Add("area1arrested05", "level_1-1", new int[] {	-1, 120,
														51, 120
		});


		// Four consecutive first values, 102 to 105, each with 10.
		Add("area1bum", "level_1-1", new int[] {	102,10,
													103,10,
													104,10,
													105,10
													});


		
		//neonsigns
		Add("area1neossign", "level_1-1", new int[] {	1,70,
														-1,70
													});

		// The same 70/70 shape as area1neossign, with 8 in place of 1.
		Add("area1neossigncar", "level_1-1", new int[] {	8,70,
														-1,70
													});

		// Its second values total 139 (30+6+6+6+15+16+30+30).
		Add("area1neono", "level_1-1", new int[] {	2,30,
													-1,6,
													2,6,
													-1,6,
													2,15,
													-1,16,
													2,30,
													-1,30
													});

		// Two pairs of 45: 3, then -1.
		Add("area1neontattoo", "level_1-1", new int[] {	3,45,
														-1,45
													});

		// Two pairs of 20: 4, then -1.
		Add("area1barsign", "level_1-1", new int[] {	4,20,
														-1,20
													});

		//redlight
		Add("area1redlight", "level_1-1", new int[] {	-1,60,
														5,12,
														6,24,
														5,12
													});

		//daisy
		Add("area1daisys01", "level_1-1", new int[] {	-1,14,
														29,7,
														30,7,
														29,14,
														-1,14,
														31,7,
														32,7,
														31,14
													});

		// The same second values as area1daisys01, with 25 to 28 in place of 29 to 32.
		Add("area1daisys02", "level_1-1", new int[] {	-1,14,
														25,7,
														26,7,
														25,14,
														-1,14,
														27,7,
														28,7,
														27,14
													});

		//tech display
		Add("area1techdisplay", "level_1-1", new int[] {	-1,4,
															11,4
													});

		// Four alternations of 21 and 22 at 30 each, then 23,12, 24,80 and 23,12.
		Add("area1crouchingcop", "level_1-1", new int[] {	21,30,
															22,30,
															21,30,
															22,30,
															21,30,
															22,30,
															21,30,
															22,30,
															23,12,
															24,80,
															23,12
													});


		// -1,55 then 7,55, for a total of 110.
		Add("area1riotradio", "level_1-1", new int[] {	-1,55,
														7,55
													});

		// The move groups go from 23,28 and 19,20 down to 0,0. They end with 35,1000 placed at
		// 4,3.
		Add("area1angelintro2", "level_1-1", new int[] {57,8,23,28,
														58,8,19,20,
														59,6,0,0,
														60,6,0,0,
														61,6,0,0,
														62,6,0,0,
														35,1000,4,3
													},true);


		//Riotshout
		Add("riotshoutidle", "area1anim", new int[] {112,6,
													113,6,
													114,6,
													113,6
													});

		// Opens with 115,7 and ends on 121,1000 after 115 to 120. The middle cycles through 112,
		// 113 and 114.
		Add("riotshoutactive", "area1anim", new int[] {	115,7,
														112,10,
														113,10,
														114,10,
														113,10,
														112,8,
														113,7,
														114,50,
														113,6,
														112,6,
														113,6,
														114,60,
														115,9,
														116,8,
														117,7,
														118,7,
														119,7,
														120,7,
														121,1000
													});

		//compressor
		Add("area1compressor", "level_1-1", new int[] {	109,3,
														114,3
													});


		//lights
		Add("area1riotlights", "level_1-1", new int[] {	115,6,
														116,6,
														117,6,
														118,6,
														119,6,
														120,6
													});



		//Battle


		//loading neon
		Add("area1loadingneon", "level_1-2", new int[] {	7,90,
															-1,90,
															7,90,
															-1,90,
															7,3,
															-1,3,
															7,78,
															-1,2,
															7,2,
															-1,2
													});

		// Three groups of 5, the third placed at 47,0, then -1,240. This matches the layout of the
		// area1hiddenhint entries, and the trailing comma adds no element.
		Add("area1coverhint", "level_1-2", new int[] {	31,5,0,0,
														32,5,0,0,
														33,5,47,0,
														-1,240,0,0,
									}, true);

		//battleneon

		Add("area1entryneon", "level_1-2", new int[] {	14,120,
														-1,60
													});



		//musicneon
		Add("area1musicneon", "level_1-2", new int[] {	17,15,
														-1,15
													});

		// Its second values total 158 (15+95+5+5+5+33).
		Add("area1musicneon2", "level_1-2", new int[] {	21,15,
														-1,95,
														21,5,
														-1,5,
														21,5,
														-1,33
													});

		// Of the eleven area1sidlamp entries, each has second values totalling 90. In this one the
		// 55,20 pair comes first.
		Add("area1sidlamp1", "level_1-2", new int[] {	55,20,
														-1,70
													});


		// A leading -1,30 puts 56,20 after 30 of the 90, and -1,40 fills the rest.
		Add("area1sidlamp2", "level_1-2", new int[] {	-1,30,
														56,20,
														-1,40
													});

		// The leading -1 grows to 40 and the trailing -1 shrinks to 30, keeping the total at 90.
		Add("area1sidlamp3", "level_1-2", new int[] {	-1,40,
														57,20,
														-1,30
													});

		// The leading -1 is 50 and the trailing -1 is 20, for 90.
		Add("area1sidlamp4", "level_1-2", new int[] {	-1,50,
														58,20,
														-1,20
													});

		// The leading -1 is 60 and the trailing -1 is 10, for 90.
		Add("area1sidlamp5", "level_1-2", new int[] {	-1,60,
														59,20,
														-1,10
													});


		// The leading -1 is 70 and there is no trailing pair, so 60,20 ends the 90.
		Add("area1sidlamp6", "level_1-2", new int[] {	-1,70,
														60,20
													});
													
		// The cycle restarts: 61,20 comes first, like area1sidlamp1, and -1,70 follows.
		Add("area1sidlamp7", "level_1-2", new int[] {	61,20,
														-1,70
													});

		// Repeats area1sidlamp2's split of 30, 20 and 40, using 62.
		Add("area1sidlamp8", "level_1-2", new int[] {	-1,30,
														62,20,
														-1,40
													});

		// Repeats the 40, 20 and 30 split, using 63.
		Add("area1sidlamp9", "level_1-2", new int[] {	-1,40,
														63,20,
														-1,30
													});

		// Repeats the 50, 20 and 20 split, using 64.
		Add("area1sidlamp10", "level_1-2", new int[] {	-1,50,
														64,20,
														-1,20
													});

		// Repeats the 60, 20 and 10 split, using 65.
		Add("area1sidlamp11", "level_1-2", new int[] {	-1,60,
														65,20,
														-1,10
													});



		// Two pairs of 50: 22, then 23.
		Add("area1drunkidle", "level_1-2", new int[] {	22,50,
														23, 50
													});


		// Two pairs of 5, then -2,0, which is written on the same line as 25,5.
		Add("area1drunk", "level_1-2", new int[] {	24,5,
													25,5,-2,0
													});



		// Repeats 35, 36, 37, 36 twice, then 38, 39 and 38.
		Add("area1stashintro", "level_1-2", new int[] {	35,12,
														36,12,
														37,30,
														36,12,
														35,12,
														36,12,
														37,30,
														36,12,
														38,6,
														39,30,
														38,12
													});

		// Four pairs of 12 (48 to 51), then -2,1.
		Add("area1stashtrigger", "level_1-2", new int[] {	48, 12,
															49, 12,
															50, 12,
															51, 12,
															-2, 1
													});


		// A single move group, 43,1000, placed at 0,0.
		Add("area1table", "level_1-2", new int[] {	43,1000,0,0
													},true);

		// The third values fall -5, -10, -14, -17, -18 while the fourth stays 0. It ends on
		// 46,1000.
		Add("area1tableflip", "level_1-2", new int[] {	44,6,-5,0,
														45,6,-10,0,
														46,6,-14,0,
														46,6,-17,0,
														46,1000, -18, 0
													},true);

		// A single move group, 40,1000, placed at 0,0.
		Add("area1boxblowidle", "level_1-2", new int[] {	40,1000,0,0
													},true);

		// Its third values climb from 4 to 14 while the fourth go -8, -10, -5, 0, 0. It ends on
		// 42,1000.
		Add("area1boxblow", "level_1-2", new int[] {	41,5,4,-8,
														41,5,6,-10,
														41,5,8,-5,
														42,6,12,0,
														42,1000,14,0
													},true);


		//cars
		Add("area1caralarmv1", "level_1-2", new int[]{	27, 30,
														-1,30
													});
		// The same 30/30 shape as area1caralarmv1, using 28 instead of 27.
		Add("area1caralarmv2", "level_1-2", new int[]{	28, 30,
														-1,30
													});


		//toilet
		Add("area1toilet", "level_1-2", new int[]{	18,5,
													19,4,
													20,81,
													19,4,
													18,5,
													-2, 1000
													});


		//golfline

		Add("area1clubsign", "level_1-3", new int[]{-1,30,
													8,30
													}, false, new Rect(), false, "Level", 1);


		// Two pairs of 20: 9, then -1.
		Add("area1ringneon", "level_1-3", new int[]{9,20,
													-1,20
													});

		// Five 16,12 groups whose third values step by -6, from 0 to -24, followed by -1,12.
		Add("area1neonarrow", "level_1-3", new int[]{16,12,0,0,
													16,12,-6,0,
													16,12,-12,0,
													16,12,-18,0,
													16,12,-24,0,
													-1,12,0,0
													},true);


		// Move is false, so each four-value line holds two pairs, such as 17,20 and -1,4. The
		// second values total 147.
		Add("area1neon8ball", "level_1-3", new int[]{17,20,-1,4,
													17,30,-1,8,
													17,12,-1,5,
													17,60,-1,8
													});
		// Three consecutive first values, 10 to 12, each with 12.
		Add("area1ringcrowd1", "level_1-3", new int[]{10,12,
														11,12,
														12,12});
		// The same shape as area1ringcrowd1, using 13 to 15.
		Add("area1ringcrowd2", "level_1-3", new int[]{13,12,
														14,12,
														15,12});

		// Each line holds two pairs. The -1 pairs shrink 12, 10, 8, 6 and then stay at 4 three
		// times before -2,0.
		Add("area1crossdoor1", "level_1-3", new int[]{42,4,-1,12,
														42,4,-1,10,
														42,4,-1,8,
														42,4,-1,6,
														42,4,-1,4,
														42,4,-1,4,
														42,4,-1,4,
														-2,0
														});
		// A 10002,1 pair in front of 20,1000.
		Add("area1crossdoor", "level_1-3", new int[]{10002,1,
														20,1000
														});


		// Goes 34 to 37 and back to 35 before -2,0. The 37,28 pair is the longest.
		Add("area1bobdoor", "level_1-3", new int[]{34,8,
													35,8,
													36, 8,
													37,28,
													36,6,
													35,6,
													-2,0});

		//boat
		Add("area1glider", "level_1-3", new int[]{   19,2,-128,-4,
													19,2,-96,-3,
													19,2,-64,-3,
													19,1,-32,-2,
													19,1,-16,-2,
													19,2,0,-2,
													19,2,16,-1,
													19,2,32,-1,
													19,2,48,-1,
													19,2,58,-1,
													19,2,68,0,
													19,2,78,0,
													19,2,86,0,
													19,2,94,-1,
													19,2,102,-1,
													19,2,110,-2,
													19,2,116,-1,
													19,2,122,-1,
													19,2,128,0,
													19,2,134,0,
													19,2,138,0,
													19,2,142,0,
													19,2,146,0,
													19,2,150,0,
													19,2,154,0,
													19,2,157,0,
													19,2,160,0,
													19,2,162,0,
													19,2,164,0,
													19,2,166,0,
													19,2,168,0,
													19,2,170,0,
													19,2,172,0,
													19,2,174,0,
													19,3,175,0,
													19,3,176,0,
													19,3,177,0,
													19,4,178,0,
													19,4, 179,0,
													19,1000,180,0
													},true, new Rect(), false, "Default", -10);


		//eighty
		Add("area1cinemalight", "level_1-4", new int[]{-1,110,
														131,3,
														-1,30,
														131,5,
														-1,16,
														131,185,
														-1,3,
														131,20,
														-1,4,
														131,4
													});

		// -1,30 then 34,30.
		Add("area1timeneon", "level_1-4", new int[]{-1,30,
													34,30
													});

		// The same shape as area1timeneon, using 35.
		Add("area1beanneon", "level_1-4", new int[]{-1,30,
													35,30
													});

		// -1,70 then 36,70, for a total of 140.
		Add("area1waitressneon", "level_1-4", new int[]{-1,70,
														36,70
													});

		// -1,180, then 37 three times separated by -1 pairs of 8 and 3.
		Add("area1snacksneon", "level_1-4", new int[]{-1,180,
														37,4, -1,8,
														37,12, -1,3,
														37,4
													});

		// -1,4 then 38,4.
		Add("area1cinecamera", "level_1-4", new int[]{-1,4,
														38,4
														});

		// 99,4 and 42,4 on layer "Level" with sorting order 20. Only the sorting order differs
		// from Add's defaults.
		Add("area1cinescreen", "level_1-4", new int[]{99,4,
														42,4
													}, false, new Rect(), false, "Level", 20);
		// A single pair, 100,1000, with the same "Level" and 20 as area1cinescreen.
		Add("area1screenholes", "level_1-4", new int[]{100,1000
													}, false, new Rect(), false, "Level", 20);



		// -1,30 then 43,30.
		Add("area1blinklight", "level_1-4", new int[]{-1,30,
													43,30
													});


		// -1,70 then 44,70.
		Add("area1blinklight2", "level_1-4", new int[]{-1,70,
													44,70
													});
		// -1,60 then 55,60.
		Add("area1neonp", "level_1-4", new int[]{-1,60,
													55,60
													});


		// -1,6 then 132 to 134 at 6 each.
		Add("cineflameframe01", "level_1-4", new int[]{-1,6,
														132,6,
														133,6,
														134, 6
													});

		// The same as cineflameframe01 with 135 to 137.
		Add("cineflameframe02", "level_1-4", new int[]{-1,6,
														135,6,
														136,6,
														137, 6
													});




		// The third values close in 43, 15, 3 and then stay at 0 for 48 to 51. A -1,40 group ends
		// it.
		Add("area13dmovies", "level_1-4", new int[]{45,8,43,0,
													46,8,15,0,
													47,8,3,0,
													48,8,0,0,
													49,8,0,0,
													50,8,0,0,
													51,8,0,0,
													-1, 40,0,0
													},true);



		// Three pairs of 4 (52 to 54), then -1,120.
		Add("area1hiddenstash", "level_1-4", new int[]{52,4,
														53,4,
														54,4,
														-1,120
														});

		//globemelt
		Add("area1globemelt", "level_1-4", new int[]{91,8,
														92,8
		});

		// 123, 124, 123 and -1, each with 8, with sorting order 1 instead of 10.
		Add("area1introlight", "level_1-4", new int[]{123,8,
													124,8,
													123,8,
													-1,8
		}, false, new Rect(), false, "Level", 1);

		//doortell
		Add("area1cinedoortell", "level_1-4", new int[]{117,8,
														118,8,
														119,8,
														-2,1000
													});

		//cineOpen

		Add("area1cinedoor", "level_1-4", new int[]{120,8,
													121,8,
													122,60,
													121,8,
													120,8,
													-2, 1000
													});

		
		// Four consecutive first values, 125 to 128, each with 8.
		Add("burningfan", "level_1-4", new int[]{125,8,
													126, 8,
													127,8,
													128,8
													});					


		// Its second values total 290 (8+90+30+60+6+6+60+30).
		Add("cinemashopsign", "level_1-4", new int[]{-1,8,
													129,90,
													-1,30,
													129,60,
													-1,6,
													129,6,
													-1,60,
													129,30
													});

		// Eleven pairs of 10 (0, 1, 3, 2, 3, 2, 3, 2, 3, 1, 0), then -2,0.
		Add("psychdoor", "level_1-4", new int[]{0,10,
												1,10,
												3,10,
												2,10,
												3,10,
												2,10,
												3,10,
												2,10,
												3,10,
												1,10,
												0,10,-2,0
													});

		// The same opening and closing as psychdoor, but with six 3,2 alternations instead of
		// three, giving 17 pairs before -2,0.
		Add("psychdoor2", "level_1-4", new int[]{0,10,
												1,10,
												3,10,
												2,10,
												3,10,
												2,10,
												3,10,
												2,10,
												3,10,
												2,10,
												3,10,
												2,10,
												3,10,
												2,10,
												3,10,
												1,10,
												0,10,-2,0
													});

		
		// Four consecutive first values, 4 to 7, each with 6.
		Add("psychlog1", "level_1-4", new int[]{4,6,
												5,6,
												6,6,
												7,6});

		// The same as psychlog1 with 8 to 11.
		Add("psychlog2", "level_1-4", new int[]{8,6,
												9,6,
												10,6,
												11,6
													});




		// 12 to 15 at 7 each, then -2,1000.
		Add("psychloghit", "level_1-4", new int[]{12,7,
													13,7,
													14,7,
													15,7,
													-2,1000
													});
		// The same shape as psychloghit with 26 to 29.
		Add("psychdebrishit", "level_1-4", new int[]{26,7,
													27,7,
													28,7,
													29,7,
													-2,1000
													});

		// Nine pairs of 6 (67 to 75) and -1,8.
		Add("psychwindow01", "level_1-4", new int[]{67,6,
													68,6,
													69,6,
													70,6,
													71,6,
													72,6,
													73,6,
													74,6,
													75,6,
													-1,8
													});

		// Nine pairs of 5 (58 to 66) and -1,8.
		Add("psychwindow02", "level_1-4", new int[]{58,5,
													59,5,
													60,5,
													61,5,
													62,5,
													63,5,
													64,5,
													65,5,
													66,5,
													-1,8
													});

		// Nine pairs of 6 (76 to 84) and -1,8, like psychwindow01.
		Add("psychwindow03", "level_1-4", new int[]{76,6,
													77,6,
													78,6,
													79,6,
													80,6,
													81,6,
													82,6,
													83,6,
													84,6,
													-1,8
													});

		// Opens with 10003,1, holds 104 for 60, runs 105 to 115 at 8 each, and ends on 116,1000.
		Add("psychjumpscare", "level_1-4", new int[]{ 10003,1,
													104,60,
													105,8,
													106,8,
													107,8,
													108,8,
													109,8,
													110,8,
													111,8,
													112,8,
													113,8,
													114,8,
													115,8,
													116,1000
													});


		//mall
		Add("mallsignhair", "level_1-5", new int[]{	24,90,
													-1,5,
													24,5,
													-1,5
													});

		// -1,60 after 25,60.
		Add("mallsignbbk", "level_1-5", new int[]{	25,60,
													-1,60
													});
		// 26 to 28 at 12 each, then -1,120.
		Add("mallsigntux", "level_1-5", new int[]{	26,12,
													27,12,
													28,12,
													-1,120
													});
		// 29 three times, separated by -1 pairs of 6 and 60, after a leading -1,100.
		Add("mallsignballs", "level_1-5", new int[]{-1,100,
													29,4,
													-1,6,
													29,7,
													-1,60,
													29,9
													});
		// Move groups at 0,0 except 32,40 placed at -2,-2. Each is followed by a -1,5 group.
		Add("mallsigngames", "level_1-5", new int[]{30,20,0,0,
													-1,5,0,0,
													31,20,0,0,
													-1,5,0,0,
													32,40,-2,-2,
													-1,5,0,0
													},true);
		// Two pairs of 90: 37, then -1.
		Add("mallsignoden", "level_1-5", new int[]{37,90,
													-1, 90
													});
		// The second line holds seven pairs: 33 to 36 and back to 33, with 36 at 20 and the rest
		// at 10.
		Add("mallsignmorph", "level_1-5", new int[]{-1,20,
													33,10,34,10,35,10,36,20,35,10,34,10,33,10
													});

		//area1metaldent
		Add("area1metaldent", "level_1-5", new int[]{	14,1000
													}, false, new Rect(-1,-1,30,29), true);

		//area1reggiostear
		Add("area1reggiostear", "level_1-5", new int[]{	13,1000
													}, false, new Rect(0,0,47,20), true);

		//area1fries
		Add("area1fries", "level_1-5", new int[]{	11,1000
													}, false, new Rect(-5,-1,25,14), true);

		//area1burgersignwx
		Add("area1burgersignx", "level_1-5", new int[]{	10001,1,
														6,30,
														10001,1,
														6,1000
													}, false, new Rect(0,0,27,31), true);

		//area1burgersign
		Add("area1burgersign", "level_1-5", new int[]{	8,8,
														7,25,
														8,8,
														-1,25
													}, false, new Rect(0,0,27,31));

		//area1regfrenzy
		Add("area1regfrenzy", "level_1-5", new int[]{	84,6,
														85,6,
														86,6,
														87,1000
													});


		//area1mall
		//malldoor
		Add("area1malldooridle", "level_1-5", new int[]{	66,1000
													});

		// 67,6 then -2,1000.
		Add("area1malldooropen", "level_1-5", new int[]{	67,6,
														-2,1000
													});
		// The second values total 243. The 9,75 pair is the longest.
		Add("area1menu", "level_1-5", new int[]{	9,16,
													-1,30,
													9,6,
													-1,6,
													9,60,
													-1,3,
													9,5,
													-1,12,
													9,75,
													-1,20
		
													});

		// Two pairs of 60: 19, then -1.
		Add("area1tinylight", "level_1-5", new int[]{	19,60,
														-1,60
													});

		// A single pair, 15,1000.
		Add("area1plant", "level_1-5", new int[]{	15,1000
													});

		// 16 and 17 at 6 each, then back to 15,1000, the first value used by area1plant.
		Add("area1plantwave", "level_1-5", new int[]{	16,6,
														17,6,
														15, 1000
													});


		//inoutlight
		Add("area1inout", "level_1-5", new int[]{	-1,30,
													18, 30});


		// 39 appears three times, separated by -1 pairs of 30, after a leading -1,70.
		Add("area1signcentury", "level_1-5", new int[]{	-1,70,
														39,6,
														-1,30,
														39,20,
														-1,30,
														39,10
														});

		//area1deeprock
		Add("area1deeprock", "level_1-5", new int[]{	-1,28,
													40, 28});


		// Two 58,6 flashes between -1,10 pairs, then alternating 59 and 60.
		Add("area1deeprocksc", "level_1-5", new int[]{-1,10,
														58, 6,
														-1, 10,
														58, 6,
														-1, 10,
														59, 10,
														-1, 10,
														60,10,
														59,10,
														60,10,
														59,10
														});

		// Its second values total 235 (50+80+5+5+5+90).
		Add("area1signbacon", "level_1-5", new int[]{	41,50,
														-1,80,
														41,5,
														-1,5,
														41, 5,
														-1, 90});

		// The same second values as area1signbacon (total 235), but -1 and the first value trade
		// places in every pair, with 77 in place of 41.
		Add("area1signbacon2", "level_1-5", new int[]{	-1,50,
														77,80,
														-1,5,
														77,5,
														-1, 5,
														77, 90});


		//area1reggiosvert
		Add("area1reggiosvert", "level_1-5", new int[]{	52, 60, 80, 60}, false, new Rect(), false, "Walls", 5);

		//area1reggioshori
		Add("area1reggioshori", "level_1-5", new int[]{	81, 60, -1, 60});

		//area1foodneon
		Add("area1foodneon", "level_1-5", new int[]{	82, 100,
														-1,6,
														82,30,
														-1,6,
														82,5,
														-1,30,
														82,6,
														-1,6
														});

		//area1redneon
		Add("area1redneon", "level_1-5", new int[]{	83, 60,-1,120});

		//area1truckalarm
		Add("area1truckalarmv1", "level_1-5", new int[]{	53,7,
															54,7,
															53,7,
															-1, 7});

		// The same shape as area1truckalarmv1, using 55 and 56 with 9 instead of 7.
		Add("area1truckalarmv2", "level_1-5", new int[]{	55,9,
															56,9,
															55,9,
															-1, 9});



		// A single pair, 47,1000.
		Add("area1fencehole", "level_1-5", new int[]{	47,1000});
		// The same 47 held for 1, followed by -2,0.
		Add("area1fencehole2", "level_1-5", new int[]{	47,1, -2,0});

		//outerhang
		Add("area1hoodhang01a", "level_1-5", new int[]{	20,12,
														21,12,
														22,12,
														21,12});
		// 23,5 then -2,1000, both on one line.
		Add("area1hoodhang01b", "level_1-5", new int[]{	23,5,-2,1000});

		//troy
		Add("area1troyredlight01", "level_1-5a", new int[]{	8,30
													,-1,30});

		// The same 30/30 shape as area1troyredlight01, using 9.
		Add("area1troyredlight02", "level_1-5a", new int[]{	9,30
													,-1,30});

		// Six consecutive first values, 10 to 15, each with 8.
		Add("area1troyriot", "level_1-5a", new int[]{	10,8,
														11,8,
														12,8,
														13,8,
														14,8,
														15,8
		});


		//area2
		//edge
		Add("area2watedgeleft2", "area2anim", new int[]{	180,6,
															181,6,
															182,6,
															183,6
		}, false, new Rect(), false, "Walls", 5);

		//chain1
		Add("area2chain1", "area2anim", new int[]{	27,6,
													-1,20,
													27,3,
													-1,3,
													28,6,
													-1,60,
													28,6,
													-1,25
		});

		//pupvent
		Add("area2pumpvent", "area2anim", new int[]{	4,8,
														5,8,
														6,8,
														7,8,
														8,8,
														9,8
		});

		//redlight
		Add("area2redlight", "area2anim", new int[]{	14,30,-1,30});
		// Two pairs of 18: 219, then -1.
		Add("area2redlight2", "area2anim", new int[]{	219,18,-1,18});

		//area2screen1
		Add("area2screen1", "area2anim", new int[]{	0,60,
													-1,20,
													0,15,
													-1,6
		});

		//greenlight
		Add("area2greenlight", "area2anim", new int[]{	15,50,-1,50});

		//sidefan
		Add("area2sidefan", "area2anim", new int[]{	1,6,
													2,6,
													3,6
		});

		//striplight
		Add("area2striplight", "area2anim", new int[]{	33,60,
														-1,6,
														33,6,
														-1,6,
														33,26,
														-1,46
		});

		//wire1
		Add("area2wire1", "area2anim", new int[]{	26,6,-1,106});

		//wire2
		Add("area2wire2", "area2anim", new int[]{	23,3,
													-1,6,
													23,60,
													-1,6,
													23,26,
													-1,46,
													23,29,
													-1,19
		});

		//wire3
		Add("area2wire3", "area2anim", new int[]{	24,3,
													-1,6,
													24,60,
													-1,6,
													24,26,
													-1,46,
													24,29,
													-1,19
		});

		//wire4
		Add("area2wire4", "area2anim", new int[]{25,3,
													-1,6,
													25,60,
													-1,6,
													25,26,
													-1,46,
													25,29,
													-1,19
		});

		//wire5
		Add("area2wire5", "area2anim", new int[]{32,3,
													-1,6,
													32,60,
													-1,6,
													32,26,
													-1,46,
													32,29,
													-1,19
		});

		//wire6
		Add("area2wire6", "area2anim", new int[]{29,2,
													-1,2,
													29,3,
													-1,105
		});

		//area2highlight
		Add("area2highlight", "area2anim", new int[]{121,6,
													122,6,
													123,6,
													121,6,
													-1, 180
		});

		//area2highlightv2
		Add("area2highlightv2", "area2anim", new int[]{159,4,0,0,
														160,4,15,11,
														161,4,40,9,
														162,4,73,9,
														-1,240,0,0,
		}, true);


		//area2stashsign
		Add("area2stashsign", "area2anim", new int[]{	83,12,
														84,12,
														85,12,
														86,12});

		//area2doorspawn
		Add("area2doorspawn01", "area2anim", new int[]{137,1000});
		// 138 and 139 at 15 each, then -2,0. area2doorspawn01 holds 137.
		Add("area2doorspawn02", "area2anim", new int[]{	138,15,
														139,15,
														-2,0});

		//watchout
		Add("watchout1", "area2anim", new int[]{187,1000});
		// Starts on 187, the value area2watchout1 holds, then 188,10 and -2,0.
		Add("watchout2", "area2anim", new int[]{	187,15,
													188,10,
													-2,0});


		//graffiti
		Add("graffiti", "area2anim", new int[]{172,10,
											   173,10,
											   174,10,
											   175,10,
											   174,10,
											   173,10,
											   172,10,
											   173,10,
											   174,10,
											   175,10,
											   174,10,
											   173,10,
											   172,10,
											   173,10,
											   174,10,
											   175,10,
											   176,10,
											   177,10,
											   178,10,
											   179,10,
											   178,10,
											   177,10,
											   178,10,
											   179,10,
											   178,10,
											   176,10,
		});

		//graffitireact
		Add("graffitireact", "area2anim", new int[]{189,10,-2,0});



		// Moves back and forth between 133, 134 and 135. Its second values total 242.
		Add("area2sk8appear1a", "area2anim", new int[]{133,30,
														134,12,
														135,80,
														134,10,
														133,60,
														134,8,
														135,30,
														134,12});

		// 136,10 then -2,0.
		Add("area2sk8appear1b", "area2anim", new int[]{136,10,-2,0});


		// A single move group, 171,1000, at 0,0.
		Add("area2slipidle", "area2anim", new int[]{171,1000,0,0},true);

		// Six move groups whose third values fall 3, 1, -1, -3, -3, -3. It uses Rect(0,-17,21,17)
		// with start-at-kill set.
		Add("area2slipsign", "area2anim", new int[]{220,6,3,-3,
													221,4,1,-2,
													222,4,-1,-2,
													223,4,-3,0,
													223,4,-3,-1,
													223,1000, -3,0
													}, true, new Rect(0,-17,21,17),true);


		//siren
		Add("area2siren", "area2anim", new int[]{	10,6, 2,2,
													11,6, 2,2,
													12,6, 0,0,
													13,6,0,0
													}, true);


		//critter
		Add("area2camera", "area2anim", new int[]{	18,12,1,0,
													17,18,0,0,
													18,30,1,0,
													19,30,3,0,
													20,30,3,0,
													18,30,1,0,
													19,30,3,0,
													18,30,1,0,
													19,30,3,0,
													18,12,1,0,
													17,20,0,0,
													18,80,1,0
													}, true);

		// Opens with a 10007,1 group at 6,2 and inserts 10001,1 groups between the 22 groups. It
		// uses Rect(0,0,42,23) with start-at-kill set.
		Add("area2camerahit", "area2anim", new int[]{	10007,1,6,2,
														21,8,0,0,
														22,30,0,0,
														10001,1,5,0,
														22,8,0,0,
														10001,1,0,0,
														22,80,0,0,
														10001,1,5,0,
														22,1000,0,0
													}, true, new Rect(0,0,42,23), true);


		//spark01
		Add("area2spark01", "area2anim", new int[]{80,3,0,0,
												  81,2,-10,15,
												  82,2,-13,26,
												  -1,15,0,0}, true);

		//spark03
		Add("area2spark03", "area2anim", new int[]{	89,3,0,0,
													90,2,11,11,
													91,2,22,22,
													92,2,25,25,
													93,3,28,28,
													94,3,31,31,
													95,3,33,33
													}, true);

		//spark04
		Add("area2spark04", "area2anim", new int[]{	96,5,3,3,
													-1,2,0,0,
													97,2,4,4,
													98,3,5,5,
													-1,20,0,0
													}, true);

		//spark05
		Add("area2spark05", "area2anim", new int[]{	100,2,10001,1,
													101,2,-1,2,
													102,2,
													103,2,
													104,2,
													105,2,
													104,2,
													106,3,
													107,3,
													-1,90
													});


		//trash1
		Add("area2trash1", "area2anim", new int[]{	34,8, 0,0,
													35,8, 2,4,
													36,8, 3,8,
													37,8, 7,8,
													38,8, 11,7,
													39,8, 16,5,
										   -2,0, 0,0}, true);

		//trash2
		Add("area2trash2", "area2anim", new int[]{	40,6,0,-4,
													41,7,6,-18,
													42,7,12,-15,
													43,6,17,-8,
													44,6,21,-2,
										   -2,0,0,0}, true);

		//trash3
		Add("area2trash3", "area2anim", new int[]{	45,6,0,0,
													46,6,-4,-6,
													47,6,-4,-10,
													48,6,-2,-13,
													49,6, 4,-17,
													50,6,8,-20,
													-2,0,0,0}, true);

		//trash4
		Add("area2trash4", "area2anim", new int[]{	51,6,0,0,
													52,6,-8,-4,
													53,6,-11,-2,
													54,6,-15,0,
													55,6,-18,0,
													56,6,-22,0,
													-2,0,0,0}, true);

		//trash5
		Add("area2trash5", "area2anim", new int[]{	57,6,0,0,
													58,6,-5,6,
													59,6,-7,7,
													60,6,-8,10,
													61,6,-1,11,
													62,6,3, 9,
													-2,0,0,0}, true);

		//trash6
		Add("area2trash6", "area2anim", new int[]{	63,6,0,0,
													63,6,-2,-2,
													64,6,-7,-6,
													64,6,-8,-7,
													65,8,-9,-8,
													66,8,-10,-9,
													67,6,-6,-12,
													68,6,-2,-14,
													68,4,0,-12,
													68,3,2,-12,
													-2,0,0,0}, true);

		//trash8
		Add("area2trash8", "area2anim", new int[]{	69,6,0,0,
													70,6,-13,-6,
													71,6,-18,-8,
													72,6,-32,-7,
													70,6,-42,-7,
													71,6,-48,-8,
													73,6,-52,-3,
													70,6,-58,0,
													-2,0,0,0}, true);

		//trash7
		Add("area2trash7", "area2anim", new int[]{	69,4,0,0,
													70,4,-10,-6,
													71,4,-13,-9,
													71,4,-17,-10,
													72,4,-26,-10,
													70,4,-31,-6,
													71,4,-32,-7,
													73,4,-40,-3,
													69,2,-45,0,
													69,2,-47,0,
													-2,0,0,0}, true);

		//escalator
		Add("area2escappear01", "area2anim", new int[]{	190,6,0,0,
														190,6,2,2,
														190,6,4,4,
														190,6,6,6,
														191,6,8,8,
														191,6,10,10,
														191,6,12,12,
														192,6,14,14,
														192,6,16,16,
														192,6,18,18,
														192,6,20,20,
														193,6,22,22,
														193,6,24,24,
														193,6,26,26,
														194,6,28,28,
														195,6,30,30,
														196,6,32,32,
														197,6,34,34,
														198,6,36,36,
														198,6,38,36,
														198,6,40,36,
														198,6,42,36,
														198,6,44,36,
														198,6,47,36,
														198,6,50,36,
														-2,6,50,36}, true);

		// Uses the same third and fourth values as area2escappear01: both rise by 2 up to 36,36,
		// then the third alone goes 38, 40, 42, 44, 47, 50. The closing -2 group repeats 50,36.
		Add("area2escappear02", "area2anim", new int[]{	199,6,0,0,
														199,6,2,2,
														199,6,4,4,
														199,6,6,6,
														200,6,8,8,
														200,6,10,10,
														200,6,12,12,
														201,6,14,14,
														201,6,16,16,
														201,6,18,18,
														201,6,20,20,
														202,6,22,22,
														202,6,24,24,
														202,6,26,26,
														203,6,28,28,
														204,6,30,30,
														205,6,32,32,
														206,6,34,34,
														207,6,36,36,
														207,6,38,36,
														207,6,40,36,
														207,6,42,36,
														207,6,44,36,
														207,6,47,36,
														207,6,50,36,
														-2,6,50,36}, true);


		//area2 level
		//light
		Add("area2wirecentral", "level_2-1", new int[]{	0,13,-1,16,
														1,6,
														0,6,
														1,16,
														-1,25,
														1,6,
														-1,6,
														1,6,-1,12,
														0,5,
														1,16,
														-1,35}
												);

		// Two pairs of 60: 61, then -1.
		Add("area2esclight", "level_2-1", new int[]{	61,60,
														-1,60
													});

		// 87,80 then -1,20, for a total of 100.
		Add("area2ticklight", "level_2-1", new int[]{	87,80,
														-1,20
													});

		// 88,70 then -1,140, for a total of 210.
		Add("area2tickpixel", "level_2-1", new int[]{	88,70,
														-1,140
													});

		// A single pair on "Enemies2" with sorting order 20. The false, new Rect(), false
		// arguments only repeat Add's defaults.
		Add("area2tntsack", "level_2-1", new int[]{	39,1000
													},false, new Rect(),false,"Enemies2",20);

		//elevatordoor
		Add("area2eledooridle", "level_2-1", new int[]{	10,1000
													},false, new Rect(),false,"Walls",1);

		// 11 and 12 at 7 each, then -2,1000, on "Walls" with sorting order 1, the same as
		// area2eledooridle.
		Add("area2elevatordoor", "level_2-1", new int[]{	11,7,
															12,7,
															-2,1000
													},false, new Rect(),false,"Walls",1);

		//small lamp switching
		Add("area2soda", "level_2-1", new int[]{	15,10,
													14,10,
													13,10,
													-1,100,
													13,10,
													14,10,
													15,10
													});

		// 16, 17, 18 and back, then -1,18, 17,10 and -1,10.
		Add("area2fireglow1", "level_2-1", new int[]{	16,10,
														17,10,
														18,10,
														17,10,
														16,10,
														-1,18,
														17,10,
														-1,10
													});

		// 19,10 three times, separated by -1 pairs of 10, ending with -1,18.
		Add("area2fireglow2", "level_2-1", new int[]{	19,10,
														-1,10,
														19,10,
														-1,10,
														19,10,
														-1,18
													});


		//posterflap
		Add("area2posterflap", "level_2-1", new int[]{	21,12,
														-1,12,
														22,12,
														-1,10
													});

		//light flicker
		Add("area2lightflicker", "level_2-1", new int[]{	8,5,
														-1,5
													});

		// Six move groups of 14. The third values stay between 0 and 4 and the fourth between -4
		// and 0.
		Add("area2lightswing", "level_2-1", new int[]{9,14,0,0,
													9,14,2,0,
													8,14,2,-2,
													8,14,4,-4,
													8,14,4,-3,
													9,14,2,0
		}, true);


		//jmonsterlight
		Add("area2windowlight", "level_2-1", new int[]{	24,6,
														-1,128
													});



		//Adja
		Add("area2randyhint", "level_2-1", new int[]{49,6,0,0,
													 62,6,0,0,
													 50,6,0,0,
													 51,6,24,0,
													 -1, 240,0,0
		}, true);

		//escalator
		Add("area2escalator01", "level_2-1", new int[]{	29,6,0,0,
														29,6,2,2,
														29,6,4,4,
														29,6,6,6,
														30,6,8,8,
														30,6,10,10,
														30,6,12,12,
														31,6,14,14,
														31,6,16,16,
														31,6,18,18,
														31,6,20,20,
														32,6,22,22,
														32,6,24,24,
														32,6,26,26,
														37,6,28,28,
														36,6,30,30,
														35,6,32,32,
														34,6,34,34,
														33,6,36,36,
														33,6,38,36,
														33,6,40,36,
														33,6,42,36,
														33,6,44,36,
														33,6,47,36,
														33,6,50,36,
														-2,6,50,36}, true);

		// The same third and fourth values as area2escalator01 and area2escappear01/02, from 0,0
		// to 50,36, using 52 to 60.
		Add("area2escalator02", "level_2-1", new int[]{	52,6,0,0,
														52,6,2,2,
														52,6,4,4,
														52,6,6,6,
														53,6,8,8,
														53,6,10,10,
														53,6,12,12,
														54,6,14,14,
														54,6,16,16,
														54,6,18,18,
														54,6,20,20,
														55,6,22,22,
														55,6,24,24,
														55,6,26,26,
														56,6,28,28,
														57,6,30,30,
														58,6,32,32,
														59,6,34,34,
														60,6,36,36,
														60,6,38,36,
														60,6,40,36,
														60,6,42,36,
														60,6,44,36,
														60,6,47,36,
														60,6,50,36,
														-2,6,50,36}, true);


		//growEdge
		Add("area2escalator", "level_2-2", new int[]{	55,8,
														56,8,
														57,8,
														-1,8
													});

		//sign
		Add("area2escsign", "level_2-2", new int[]{	58,1000
													},false, new Rect(),false,"Level",15);

		// 0 appears four times between -1 pairs of 75, 6, 120 and 6. The second values total 245.
		Add("area2sparkbox", "level_2-2", new int[]{	-1,75,
													0,6,
													-1,6,
													0,10,
													-1,120,
													0,4,
													-1,6,
													0,8
													});

		// 10 to 13 at 6 each between -1,77 and -1,134.
		Add("area2spark", "level_2-2", new int[]{	-1,77,
													10,6,
													11,6,
													12,6,
													13,6,
													-1,134
													});

		// 1 and -1 alternate with growing second values up to 220. The trailing comma adds no
		// element.
		Add("area2screen2", "level_2-2", new int[]{	-1,2,
													1,2,
													-1,2,
													1,2,
													-1,3,
													1,80,
													-1,6,
													1,220,
													});

		// The same values as area2screen2 with 8 in place of 1, on "Level" with sorting order 20.
		Add("area2screen3", "level_2-2", new int[]{	-1,2,
													8,2,
													-1,2,
													8,2,
													-1,3,
													8,80,
													-1,6,
													8,220,
													},false, new Rect(),false,"Level",20);

		// 2 appears four times, each followed by -1,6 or -1,8. The second values total 132.
		Add("area2timedisplay", "level_2-2", new int[]{	2,60,
														-1,6,
														2,10,
														-1,8,
														2,12,
														-1,6,
														2,22,
														-1,6
													});

		//line
		Add("area2subwayline1", "level_2-2", new int[]{	3,60,
														-1,20
													});

		// The same 60/20 shape as area2subwayline1, using 4.
		Add("area2subwayline2", "level_2-2", new int[]{	4,60,
														-1,20
													});

		//growSigns
		Add("area2sign1", "level_2-2", new int[]{	5,250,
														-1,20,
														5,60,
														-1,8
													});

		// 6 appears three times, followed by -1 pairs of 30, 12 and 12.
		Add("area2sign2", "level_2-2", new int[]{	6,60,
														-1,30,
														6,190,
														-1,12,
														6,20,
														-1,12
													});

		// 7 appears five times between -1 pairs. The opening -1,8 means it does not start on 7.
		Add("area2sign3", "level_2-2", new int[]{	-1,8,
													7,65,
													-1,12,
													7,90,
													-1,6,
													7,20,
													-1,5,
													7,6,
													-1,6,
													7,22
													});

		// The first line holds two pairs, -1,60 and 16,10. The middle runs 16, 17, 18 and back,
		// with 18,120 the longest.
		Add("area2subwaytext1", "level_2-2", new int[]{	-1,60,16,10,
														17,10,
														18,120,
														17,10,
														16,10,
														-1,50
													});

		// 49 and 50 appear twice, between -1 pairs of 12 and 120.
		Add("area2cog", "level_2-2", new int[]{	-1,12,
													49,12,
													50,60,
													49,12,
													-1,120,
													49,12,
													50,20,
													49,12
													});

		// A single pair, 34,1000.
		Add("subzeroidle", "level_2-2", new int[]{	34,1000
													});

		// Holds only the single pair -2,0.
		Add("subzero01", "level_2-2", new int[]{	-2,0}); 

		// Four pairs on one line: 35,12, 36,8, 37,4 and 36,8.
		Add("subzero02", "level_2-2", new int[]{	35,12,36,8,37,4,36,8
													}); 

		// Five pairs on one line: 45 is held for 3, 20 and 1000, with -1 pairs of 2 and 5 between.
		Add("subzeroexit", "level_2-2", new int[]{	45,3,-1,2,45,20,-1,5,45,1000});

		//nataschatv
		Add("nataschatv", "level_2-2", new int[]{ 9,3, 
													-1,3});

		//nataschafan
		Add("nataschafan", "level_2-2", new int[]{ 14,6, 
													15,6});

		//nataschawelder
		Add("nataschawelder", "level_2-2", new int[]{ 19,5,
													-1,6, 
													19,6,
													-1,30, 
													19,6, 
													-1, 12, 
													19,3, 
													-1, 6, 
													19,6, 
													-1, 6, 
													19,6, 
													-1,65, 
													19,8});

		// Contains two -1 pairs in a row (-1,20 then -1,3), which sit between two runs of 10 to
		// 13.
		Add("nataschaweldspark", "level_2-2", new int[]{-1,3, 
															10,6, 
															11,6, 
															12,6, 
															13,6, 
															-1,20, 
															-1,3, 
															10,6, 
															11,6, 
															12,6, 
															13,6,
															-1,97});


		// 29, 30 and 29 before -2,1000, with sorting order 50 on "Level".
		Add("nataschadoor1", "level_2-2", new int[]{29,8,30,65,29,8,
														-2,1000}, false, new Rect(), false, "Level", 50);


		// Four pairs of 6 (43 to 46) on "Walls" with sorting order -5.
		Add("area2watedgeleft3", "level_2-3", new int[]{	43,6,
														44,6,
														45,6,
														46,6
		}, false, new Rect(), false, "Walls", -5);

		// Four pairs of 6 (51 to 54) on "Walls" with sorting order -5.
		Add("area2watedgeright3", "level_2-3", new int[]{	51,6,
														52,6,
														53,6,
														54,6
		}, false, new Rect(), false, "Walls", -5);

		// Four pairs of 6 (47 to 50) on "Walls" with sorting order -5.
		Add("area2watedgeloop3", "level_2-3", new int[]{	47,6,
														48,6,
														49,6,
														50,6
		}, false, new Rect(), false, "Walls", -5);



		// Five pairs of 4 (80 to 84), then -1,120.
		Add("area2taxstash", "level_2-3", new int[]{	80,4,
														81,4,
														82,4,
														83,4,
														84,4,
														-1,120
													});

		// 7, 8, 9 and 8, with second values totalling 81.
		Add("area2shotgunidle", "level_2-3", new int[]{	7,40,
														8,8,
														9,25,
														8,8
													});

		// 7,4 then -2,0.
		Add("area2shotgunlive", "level_2-3", new int[]{	7,4,
														-2,0
													});

		//black2x2
		Add("area2black2x2", "level_2-3", new int[]{	27,12,
														-1,16
													});
		

		//vendingHint
		Add("area2vendinghint", "level_2-3", new int[]{	17,4,0,0,
														18,4,0,0,
														19,4,20,0,
														-1,240,0,0
		}, true);
		//icebox
		Add("area2vendinghint2", "level_2-3", new int[]{	77,4,0,0,
														78,4,0,0,
														79,4,20,0,
														-1,240,0,0
		}, true);

		// Five 16,20 groups whose fourth values step by 10, from 0 to 40, then -1,20.
		Add("area2blinksign", "level_2-3", new int[]{16,20,0,0,
													16,20,0,10,
													16,20,0,20,
													16,20,0,30,
													16,20,0,40,
													-1,20,0,0}, true);

		//taxman
		Add("area2taxmansiren", "level_2-3", new int[]{	28,8,
														29,4,
														30,4,
														31,4,
														32,4,
														33,4
													});

		// 34,6 and 35,5, then -1,12 and 35,5.
		Add("area2taxmansiren2", "level_2-3", new int[]{	34,6,
															35,5,
															-1,12,
															35,5
		});

		// 23 to 25, then 26,1000. area2taxmandoorclose runs the same three pairs backwards.
		Add("area2taxmandoor", "level_2-3", new int[]{	23,6,
														24,6,
														25,5,
														26,1000
													});

		// 25, 24 and 23 in reverse order of area2taxmandoor, then -2,0 instead of a 1000 pair.
		Add("area2taxmandoorclose", "level_2-3", new int[]{	25,5,
															24,6,
															23,6,
															-2,0
		});


		// Opens with 10001,1, then 36 at 4, 20 and 6 between -1 pairs, ending with -1,80.
		Add("area2lanternlight", "level_2-3", new int[]{10001,1,
														36,4,
														-1,4,
														36,20,
														-1,6,
														36,6,
														-1,80
													});

		//Ice
		Add("area2fan1", "level_2-4", new int[]{	4,6,
												5,6,
												-1, 6
											});

		// Two pairs of 90: 6, then -1.
		Add("area2capro", "level_2-4", new int[]{	6,90,
													-1, 90
		});

		// -1,15 then 9,30.
		Add("area2bluelight", "level_2-4", new int[]{	-1, 15,
														9, 30
													});


		// -1,120 then 8,95.
		Add("area2greenlantern", "level_2-4", new int[]{	-1, 120,
															8, 95
		}); 

		// 15,10 three times, each after a -1,8, then -2,0. The trailing comma adds no element.
		Add("area2subdoor1", "level_2-4", new int[]{	-1,8,
														15,10,
														-1,8,
														15,10,
														-1,8,
														15,10,
														-2,0,
		});
		// The same as area2subdoor1 with 16 in place of 15.
		Add("area2subdoor2", "level_2-4", new int[]{	-1,8,
														16,10,
														-1,8,
														16,10,
														-1,8,
														16,10,
														-2,0,
		});


		// 18, 17, 18 at 6 each, then 19,30.
		Add("area2redsiren", "level_2-4", new int[]{	18,6,
														17,6,
														18,6,
														19,30
		});

		// Two pairs of 30: 51, then -1.
		Add("area2blocked", "level_2-4", new int[]{	51,30,
													-1, 30});

		// A single pair with sorting order 50 on "Level".
		Add("area2sewermask", "level_2-4", new int[]{	27, 1000}, false, new Rect(), false, "Level", 50);

		// Seven consecutive first values, 39 to 45, each with 6.
		Add("area2sewerfall", "level_2-4", new int[]{	39,6,
														40,6,
														41,6,
														42,6,
														43,6,
														44,6,
														45,6
		});

		// Two pairs of 6: 49, then -1.
		Add("area2sewerfalltop", "level_2-4", new int[]{	49,6,
															-1,6
		});

		// Four pairs of 6 (52 to 55) on "Walls" with sorting order 5.
		Add("area2watedgeleft", "level_2-4", new int[]{	52,6,
														53,6,
														54,6,
														55,6
		}, false, new Rect(), false, "Walls", 5);

		// Four pairs of 6 (56 to 59) on "Walls" with sorting order 5.
		Add("area2watedgeright", "level_2-4", new int[]{	56,6,
														57,6,
														58,6,
														59,6
		}, false, new Rect(), false, "Walls", 5);

		// 60 to 62, then 47, on "Walls" with sorting order 5.
		Add("area2watedgeloop", "level_2-4", new int[]{	60,6,
														61,6,
														62,6,
														47,6
		}, false, new Rect(), false, "Walls", 5);


		// -1,1 in front of 20,1000.
		Add("murdochwc", "level_2-4", new int[]{-1,1,
												20,1000});

		// Three repeats of 21,10, -1,30, 21,12, then -2,1000.
		Add("murdochtent", "level_2-4", new int[]{21,10,
												-1, 30,
												21,12,
												21,10,
												-1, 30,
												21,12,
												21,10,
												-1, 30,
												21,12,
												-2,1000
				
									});


		// Two pairs: 22,23 and 23,28.
		Add("murdochflag", "level_2-4", new int[]{22,23,
												23, 28});


		// 24 to 26 at 19, then 25,18.
		Add("murdochsteak", "level_2-4", new int[]{	24,19,
													25,19,
													26,19,
													25,18});
		//light
		Add("area2groundlight", "level_2-4", new int[]{	10001,1,
														66,6,
														-1,6,
														66,4,
														-1,4,
														66,50,
														-1,6,
														66,120,
														-1,5,
														66,1000
													});




		// Five move groups, then -1,180. The third and fourth values peak at 16,19 in the third
		// group.
		Add("area2steam", "level_2-4", new int[]{10,6,0,0,
													11,8,7,7,
													12,7,16,19,
													13,7,14,18,
													14,6,12,18,
													-1, 180,0,0}, true);

		// The explicit "Level" and 10 equal Add's defaults, so this call gives the same result as
		// passing only the array.
		Add("area2trapflidle", "level_2-4", new int[]{	32,1000
													}, false, new Rect(),false,"Level", 10);

		// 33 to 35 at 6 each, then 36,1000. Like area2trapflidle, its layer and sorting match the
		// defaults.
		Add("area2trapfloor", "level_2-4", new int[]{	33,6,
														34,6,
														35,6,
														36,1000
													}, false, new Rect(),false,"Level", 10);


		//window
		Add("area2windowfan", "level_2-5", new int[]{	5,8,
														6,8,
														7,8
													});

		//opensign
		Add("area2opensign", "level_2-5", new int[]{	-1,30,
														8,30
													});

		//yellow light
		Add("area2yellowlight", "level_2-5", new int[]{	-1,30,
														10,9,
														-1,4,
														10,22,
														-1,5,
														10,6
													});

		// Four consecutive first values, 11 to 14, each with 5.
		Add("area2equalizer", "level_2-5", new int[]{	11,5,
														12,5,
														13,5,
														14,5
													});


		// Two pairs of 6: 15, then 16.
		Add("area2groundfan", "level_2-5", new int[]{	15,6,
														16,6
													});

		//tv
		Add("area2unholytv", "level_2-5", new int[]{	-1,6,
														27,6
													});

		//askRoger
		Add("area2tronetext", "level_2-5", new int[]{	26,9,
														25,9,
														24,9,
														23,9,
														22,9,
														21,9,
														20,9,
														-1,43
													});


		//techFan
		Add("area2techfan", "level_2-5", new int[]{	28,6,
														29,6,
														30,6,
														31,6
													});


		//hallway

		Add("area2hallwaylight", "level_2-5", new int[]{	-1,120,
															51,6,
															-1,6,
															51,80,
															-1,4,
															51,4,
															-1,4,
															51,4
													});
		
		//dogdoor
		Add("area2arcadedoor", "level_2-5", new int[]{	65,8,
														66,8,
														67,180,
														66,8,
														65,8,
														-2,1
													});


		//roll
		Add("area2rollright", "level_2-5", new int[]{	62,3,
														63,3,
														64, 3
													}, false, new Rect(), false, "Walls", 5);

		// 64, 63, 62, the reverse of area2rollright, on "Walls" with sorting order 5.
		Add("area2rollleft", "level_2-5", new int[]{	64,3,
														63,3,
														62, 3
													}, false, new Rect(), false, "Walls", 5);

		// A single pair on "Walls" with sorting order -10.
		Add("area2elesecret", "level_2-5", new int[]{	39,1000
													}, false, new Rect(), false, "Walls", -10);


		// 40,60 and -1,60 on "Level" with sorting order -10.
		Add("area2weststation", "level_2-5", new int[]{40,60,
														-1, 60
		}, false, new Rect(), false, "Level", -10);


		// Pairs eleven to seventeen repeat pairs one to seven exactly, and -2,0 follows.
		Add("area2hockeyroom1", "level_2-5", new int[]{-1,60,
														41,4,
														-1,6,
														41,6,
														-1, 30,
														41,6,
														-1,80,
														41,3,
														-1,3,
														41, 3,
														-1,60,
														41,4,
														-1,6,
														41,6,
														-1, 30,
														41,6,
														-1,80,
														-2,0

		});

		// Five consecutive first values, 42 to 46, each with 8.
		Add("area2hockeysmoke", "level_2-5", new int[]{	42,8,
														43,8,
														44,8,
														45,8,
														46,8
		});

		// 47,120 then -1,90.
		Add("area2hockeyface1", "level_2-5", new int[]{47,120,
														-1, 90
		});

		// 48, 49 and 48, then -1,180.
		Add("area2hockeyface2", "level_2-5", new int[]{48,8,
														49,60,
														48,8,
														-1,180
		});


		// -1,180, 50,50, -1,30 and 50,100.
		Add("area2hockeyface3", "level_2-5", new int[]{-1,180,
														50,50,
														-1,30,
														50,100
		});

		// The block 21,8 / 22,8 / 21,8 / -1,16 appears five times, 40 per block and 200 in all,
		// before -2,0.
		Add("arenaspawnsiren", "level_arena", new int[]{21,8,
														22,8,
														21, 8,
														-1, 16,
														21,8,
														22,8,
														21, 8,
														-1, 16,
														21,8,
														22,8,
														21, 8,
														-1, 16,
														21,8,
														22,8,
														21, 8,
														-1, 16,
														21,8,
														22,8,
														21, 8,
														-1, 16,
														-2,0
		});

		// -1,4 then 19,4.
		Add("arenaspotlight1", "level_arena", new int[]{-1, 4,
														19, 4
		});

		// The same shape as arenaspotlight1, using 20.
		Add("arenaspotlight2", "level_arena", new int[]{-1, 4,
														20, 4
		});

		// 15, 16, 17 and back, with second values 6, 6, 6, 5, 4.
		Add("arenaflash", "level_arena", new int[]{15, 6,
													16, 6,
													17, 6,
													16, 5,
													15, 4
		});

		// Two pairs of 35: 18, then -1.
		Add("arenaredbglight", "level_arena", new int[]{18, 35,
														-1, 35
		});


		//city

		Add("area3parkingsign0", "area3anim", new int[]{181,1000});
		// The same as area1parkingsign with every first value raised by 28 (153 to 156 become 181
		// to 184), including Rect(0,0,19,27) with start-at-kill set.
		Add("area3parkingsign", "area3anim", new int[]{
													182,2, 183,2, 184,2,
													181,2, 182,5, 183,5,
													184,5, 181,5, 182,7,
													183,7, 184,7, 181,7,
													182,10,
													184,14,
													183,1000,
		}, false, new Rect(0,0,19,27), true);

		// 177,1 then -2,1, with Rect(0,0,20,9) and start-at-kill set.
		Add("area3streetray", "area3anim", new int[]{	177,1,
														-2,1
													}, false, new Rect(0,0,20,9), true);

		// The same 177 held at 1000.
		Add("area3streetray0", "area3anim", new int[]{177,1000});

		// Five groups whose third values step by 7, from 0 to 28, then -1,25.
		Add("area3arrows", "area3anim", new int[]{0,14,0,0,
													0,14,7,0,
													0,14,14,0,
													0,14,21,0,
													1,14,28,0,
													-1,25,0,0}, true);

		// Six pairs on one line, 5 to 10, each with 11.
		Add("area3pumpcyl", "area3anim", new int[]{5,11,6,11,7,11,8,11,9,11,10,11});

		// Move groups with third values from 0 to 2 and fourth values 0. The second values range
		// from 12 to 90.
		Add("area3birdidle", "area3anim", new int[]{82,40,1,0,
													83,12,0,0,
													84,12,1,0,
													85,45,2,0,
													84,12,1,0,
													82,90,1,0,
													84,12,1,0,
													85,12,2,0,
													84,12,1,0}, true);

		// 64,60, 65,12, -1,12 and 65,8.
		Add("area3metallight", "area3anim", new int[]{64,60,
														65,12,
														-1,12,
														65,8});

		// 32 and 33 alternate, with 33,90 the longest.
		Add("area3stingappear1a", "area3anim", new int[]{32,12,
															33,90,
															32,8,33,8,
															32,8,33,60});

		// 31,4 then -2,0.
		Add("area3stingappear1b", "area3anim", new int[]{31,4,-2,0});


		//dmgarage
		Add("area3garagedoor00", "area3anim", new int[]{21,1000});
		// 22 to 25 at 10 each and 86,6, then -2,1000. area3garagedoor00 holds 21.
		Add("area3garagedoor01", "area3anim", new int[]{22,10,
														23,10,
														24,10,
														25,10,
														86,6,
														-2,1000});


		// Four pairs of 6, 87 to 90. area3leftbeltleft runs them backwards.
		Add("area3leftbeltright", "area3anim", new int[]{87,6,
														88,6,
														89,6,
														90,6});

		// 90 down to 87, the reverse of area3leftbeltright.
		Add("area3leftbeltleft", "area3anim", new int[]{90,6,
														89,6,
														88,6,
														87,6});

		// -1 followed by 91 to 93, each with 3.
		Add("area3beltleft", "area3anim", new int[]{-1,3,
														91,3,
														92,3,
														93,3});

		// The reverse of area3beltleft: 93 to 91, then -1.
		Add("area3beltright", "area3anim", new int[]{93,3,
														92,3,
														91,3,
														-1,3});




		// Its second values total 327 (120+10+32+10+49+10+86+10).
		Add("area3pistolidle", "area3anim", new int[]{157,120,
														158,10,
														159,32,
														158,10,
														157,49,
														158,10,
														159,86,
														158,10
		});

		// 160,10 then -2,1000.
		Add("area3pistolappear", "area3anim", new int[]{160,10,-2,1000});



		// A single move group, 161,1000, at 0,0.
		Add("area3bottlestill", "area3anim", new int[]{161,1000,0,0},true);

		// Opens with 10007,1. The third values then step by -2 per group, from 0 to -16. It uses
		// Rect(0,-9,16,9) with start-at-kill set.
		Add("area3bottlecrash", "area3anim", new int[]{10007,1,0,0,
													162,1,0,0,
													162,1,-2,0,
													162,1,-4,0,
													163,1,-4,0,
													163,1,-6,0,
													163,1,-8,0,
													164,1,-8,0,
													164,1,-10,0,
													164,1,-12,0,
													165,1,-12,0,
													165,1,-14,0,
													165,1,-16,0,
													-2,1000,0,0
													}, true, new Rect(0,-9,16,9),true);




		// -1,40, then 2 to 6, with 2 and 6 held for 24.
		Add("area3rdclosed", "level_3-1", new int[]{	-1,40,
														2,24,
														3,6,
														4,6,
														5,6,
														6,24});

		// Its second values total 103 (60+4+4+30+5).
		Add("area3autoneon", "level_3-1", new int[]{
														-1,60,
														9,4,
														10,4,
														-1,30,
														10,5});
		// Its second values total 103 as well (60+30+13).
		Add("area3dreamdeals", "level_3-1", new int[]{	-1,60,
														11,30,
														-1,13});

		// -1,90 then 73,30.
		Add("area3cashgold", "level_3-1", new int[]{	-1,90,
														73,30});

		// 7, 8, 7 at 12 each between -1,30 and -1,10.
		Add("area3pharma", "level_3-1", new int[]{	-1,30,
													7,12,
													8,12,
													7,12,
													-1,10});

		// Rect(5,0,42,33) is passed, but start-at-kill stays false.
		Add("area3autopro", "level_3-1", new int[]{	19,30,
													20,30}, false, new Rect(5,0,42,33));


		// -1 followed by 16, 17, 16, each with 30.
		Add("area3rage", "level_3-1", new int[]{	-1, 30,
													16, 30,
													17, 30,
													16, 30});


		// -1,60 then 24,60.
		Add("area3bridgecross", "level_3-1", new int[]{	-1,60,
														24,60});


		// 26,40 then 27,1000.
		Add("area3trafficlight", "level_3-1", new int[]{26,40,
														27,1000});

		// 59 to 62, then 63,1000.
		Add("area3doorenemy", "level_3-1", new int[]{	59,10,
														60,8,
														61,8,
														62,8,
														63,1000});

		// A single pair, 66,1000.
		Add("area3slidedoor1", "level_3-1", new int[]{66, 1000});

		// 67 to 69, then -2,1000.
		Add("area3slidedoor2", "level_3-1", new int[]{	67,8,
														68,6,
														69,6,
														-2,1000});


		//area3slimevat

		Add("area3bottle", "level_3-2", new int[]{	25,1000
													}, false, new Rect(0,-9,16,9));

		// Third values 9, 12, 18, 23 with fourth values 0. It uses the same Rect(0,-9,16,9) as
		// area3bottle, with start-at-kill set.
		Add("area3bottlehit", "level_3-2", new int[]{	26,4,9,0,
														27,4,12,0,
														28,4,18,0,
														29,4,23,0,
														-2,0,0,0
									}, true, new Rect(0,-9,16,9),true);

		// 49, 50, 51 and 50 at 12 each.
		Add("sniperchill01a", "level_3-2", new int[]{	49,12,
														50,12,
														51,12,
														50,12});

		// 52,10 then -2,0.
		Add("sniperchill01b", "level_3-2", new int[]{	52,10,
														-2,0});




		// The fourth values climb 0, 3, 10, 15, 19 while the third stays 0, then -1,180.
		Add("area3cratehint1", "level_3-2", new int[]{	54,8,0,0,
														55,6,0,3,
														55,4,0,10,
														55,5,0,15,
														55,5,0,19,
														-1,180,0,0
									}, true);


		// Six 36,10 groups whose fourth values go 0, 1, 2, 3, 2, 1.
		Add("area3parkedcar1", "level_3-2", new int[]{	36,10,0,0,
														36,10,0,1,
														36,10,0,2,
														36,10,0,3,
														36,10,0,2,
														36,10,0,1
									}, true);

		// 5,10 then 6, 7 and 6 at 8 each.
		Add("area3warnlight", "level_3-2", new int[]{5,10,
														6,8,
														7,8, 
														6,8
														});


		// Its second values total 220 (6+5+12+5+5+5+60+12+35+18+52+5).
		Add("area3columnlamp1", "level_3-2", new int[]{1,6,
														-1,5,
														1,12,
														-1,5,
														1,5,
														-1,5,
														1,60,
														-1,12,
														1,35,
														-1,18,
														1,52,
														-1,5});

		// Rect(0,0,28,48) without start-at-kill. area3safesignsfx uses the same Rect with it set.
		Add("area3safesign", "level_3-2", new int[]{	4,26,
														3,26}, false, new Rect(0,0,28,48));

		// 10007,1 and 24,5 before -2,1000, with start-at-kill set.
		Add("area3safesignsfx", "level_3-2", new int[]{	10007,1,
														24,5,
														-2,1000}, false, new Rect(0,0,28,48), true);

		// 11,34, 12,62, 11,30 and 13,62, for a total of 188.
		Add("area3cranehook", "level_3-2", new int[]{	11,34,
														12,62,
														11,30,
														13,62});


		// 8, 9, 8 at 6 each, then -1,20.
		Add("area3cranelight1", "level_3-2", new int[]{	8,6,
														9,6,
														8,6,
														-1,20});

		// Three consecutive first values, 14 to 16, each with 6.
		Add("area3roofvent", "level_3-2", new int[]{	14,6,
														15,6,
														16,6});


		// Its second values total 143 (34+40+30+39).
		Add("area3neonsign1", "level_3-2", new int[]{	21,34,
														-1,40,
														21,30,
														-1,39});

		// Rect(8,5,16,10) spans y from 5 to 15. Start-at-kill is left false.
		Add("area3worklamp", "level_3-2", new int[]{	10,120,
														-1,6,
														10,5,
														-1,6,
														10,42,
														-1,12,
														10,81,
														-1,4}, false, new Rect(8,5,16,10));

		// A single pair, 23,1000.
		Add("area3worklamp0", "level_3-2", new int[]{	23,1000});
		// Rect(8,2,16,14) spans the same x from 8 to 24 as area3worklamp, but y from 2 to 16.
		// Start-at-kill is set.
		Add("area3worklampkill", "level_3-2", new int[]{10007,1,
														-2,1
														}, false, new Rect(8, 2, 16, 14), true);

		// A single pair, 17,1000.
		Add("area3streetlight0", "level_3-2", new int[]{	17,1000});
		// 10007,1, -1,30, 10001,1 and -2,1, with Rect(0,0,20,9) and start-at-kill set.
		Add("area3streetlight", "level_3-2", new int[]{	10007,1,
														-1, 30,
														10001,1,
														-2, 1
														}, false, new Rect(0, 0, 20, 9), true);

		// Adds two 71 pairs between the 10007 and 10001 pairs, with the same Rect(0,0,20,9) as
		// area3streetlight.
		Add("area3streetlight2", "level_3-2", new int[]{	10007,1,
															-1, 6,
															71,6,
															-1,4,
															71, 4, 
															10001,1,
															-2, 1
														}, false, new Rect(0, 0, 20, 9), true);

		// The same width and height as the streetlight rects (20,9), moved to x -7 and y -33.
		// Start-at-kill is set.
		Add("area3castlight", "level_3-2", new int[]{	19,6, -1,6,
														19,4, -1, 4,
														19,1000
														}, false, new Rect(-7,-33,20,9), true);
		// Two pairs of 45: 18, then -1.
		Add("area3atomenergy", "level_3-2", new int[]{	18,45,
														-1, 45});

		// A single pair, 22,1000.
		Add("area3spotlight0", "level_3-2", new int[]{ 22, 1000});
		// 10007,1 then -2,1, with Rect(0,0,23,6) and start-at-kill set.
		Add("area3spotlight1", "level_3-2", new int[]{	10007,1,
														-2,1}, false, new Rect(0,0,23,6), true);

		// Seven consecutive first values, 73 to 79, each with 8.
		Add("area3lampbugs", "level_3-2", new int[]{	73,8,
														74,8,
														75,8,
														76,8,
														77,8,
														78,8,
														79,8});


		// 57 to 60 and 67, then 61,1000.
		Add("area3biggarage", "level_3-2", new int[]{57,16,
														58,8,
														59,8,
														60,8,
														67,6,
														61,1000});
		// Holds 57, the opening value of area3biggarage.
		Add("area3biggaragestill", "level_3-2", new int[]{57,1000});
		// 62 to 65 at 6 each, then -2,1000.
		Add("area3mcappear", "level_3-2", new int[]{62,6,
														63,6,
														64,6,
														65,6,
														-2,1000});
		// A single pair, 66,1000.
		Add("area3biggaragelight", "level_3-2", new int[]{66,1000});


		// 32 appears four times between -1 pairs, after a leading -1,120.
		Add("area3neons", "level_3-3", new int[]{	-1,120,
														32,12,
														-1,10,
														32,6,
														-1,6,
														32,6,
														-1,30,
														32,8});
		// Two pairs of 100: -1, then 31.
		Add("area3wrench", "level_3-3", new int[]{	-1,100,
														31,100});
		// Two pairs of 40: -1, then 61.
		Add("area3dismant", "level_3-3", new int[]{	-1,40,
														61,40});



		// 1, 0, 1 at 13 each, then -1,36.
		Add("area3usedcars", "level_3-3", new int[]{	1,13,
														0,13,
														1,13,
														-1,36});

		// The five pairs -1,8, 2,5, -1,3, 3,8 and 2,8 appear twice in a row.
		Add("area3usedcarse", "level_3-3", new int[]{ -1, 8,
														2,5,
														-1,3,
														3,8,
														2,8,
														-1,8,
														2,5,
														-1,3,
														3,8,
														2,8});


		// Four move groups whose fourth values rise 0, 8, 14, 21, then -1,180.
		Add("area3cratehint2", "level_3-3", new int[]{	23, 10,0,0, 
														24, 5,2,8, 
														24, 5,2,14, 
														25, 8,0,21,
														-1, 180,0,0
														}, true);


		// 27,120 then -1,60.
		Add("area3dragsters", "level_3-3", new int[]{	27,120,
														-1, 60});

		// 46, 47, 46 and -1, each with 14.
		Add("area3crowd01", "level_3-3", new int[]{		46,14,
														47,14,
														46,14,
														-1,14});
		// 48 and 49 alternate with 12 and 20, ending with -1,20.
		Add("area3crowd03", "level_3-3", new int[]{	48, 12,
														49, 20,
														48, 12,
														-1, 20});



		// Passing new Rect() equals Add's default hit rectangle, so this call matches one that
		// passes only true after the array.
		Add("overseedoorshine", "level_3-3", new int[]{	12, 6, 0, 0, 
														13, 3, 1, 0, 
														14, 3, 6, 0, 
														15, 3, 18, 0,
														-2,0,0,0
		}, true, new Rect());

		// 10,12, 11,90 and 10,8, then -2,0.
		Add("overseedoorspawn", "level_3-3", new int[]{	10, 12, 
														11, 90, 
														10, 8,
														-2,0
		});

		// Identical to overseedoorspawn except that the 11 pair holds 240 instead of 90.
		Add("overseedoorspawn2", "level_3-3", new int[]{	10, 12, 
															11, 240, 
															10, 8,
															-2,0
		});


		// 10009,1 in front of 71,1000.
		Add("arcadewindowbreach01", "level_3-3", new int[]{	10009, 1,
															71, 1000
		});


		// Two pairs in the 10000 range, 10002,1 and 10005,1, come before 72,1000.
		Add("arcadewindowbreach02", "level_3-3", new int[]{	10002, 1,
															10005, 1,
															72, 1000
		});






		// Two pairs of 60: 0, then -1.
		Add("area3gasprem", "level_3-4", new int[]{	0,60,
														-1, 60});
		// Two pairs of 30: 1, then -1.
		Add("area3signbarbottle", "level_3-4", new int[]{	1,30,
															-1,30});
		// -1,12, 2 to 4, then -1,8 and 4,12.
		Add("area3signrigrace", "level_3-4", new int[]{	-1,12,
														2,12,
														3,12,
														4,8,
														-1,8,
														4,12}
														);

		// Six consecutive first values, 18 to 23, with second values 12, 12, 12, 8, 8, 12.
		Add("area3gassign", "level_3-4", new int[]{	18,12,
														19,12,
														20,12,
														21,8,
														22,8,
														23,12});

		// A single pair, 9,1000.
		Add("area3monsterwall1", "level_3-4", new int[]{9, 1000});
		// A single pair, 13,1000.
		Add("area3monsterwall2", "level_3-4", new int[]{13, 1000});
		// A single pair, 15,1000.
		Add("area3monsterwall3", "level_3-4", new int[]{15, 1000});

		// Holds 29. area3bartv starts at the next value, 30.
		Add("area3bartvidle", "level_3-4", new int[]{29, 1000});
		// 30 to 32 at 6 each, then -2,1000.
		Add("area3bartv", "level_3-4", new int[]{30, 6,
													31, 6,
													32, 6,
													-2, 1000});

		// Two pairs of 30: -1, then 33.
		Add("area3bar98", "level_3-4", new int[]{-1,30,
													33,30});
		// Two pairs of 180: -1, then 34.
		Add("area3bardrunk", "level_3-4", new int[]{-1,180,
														34,180});

		// Two pairs of 16: 136, then 137.
		Add("area3bardude1", "level_3-4", new int[]{136,16,
													137,16});

		// 138, 139, 137, 140 and 141, then -2,1000.
		Add("area3bardude1gone", "level_3-4", new int[]{138,8,
														139,8,
														137,5,
														140,6, 
														141,6,
														-2,1000});

		// Moves back and forth between 142, 143 and 144. Its second values total 198.
		Add("area3bardude2", "level_3-4", new int[]{142,60,
													143,12, 
													144,30,
													143,10,
													142,40,
													143,20, 
													144,16, 
													143,10});

		// 143, 144, 143, then 145 to 150, ending with -2,1000.
		Add("area3bardude2gone", "level_3-4", new int[]{143,8, 
														144,12, 
														143,8,
														145,8,
														146, 8,
														147,8, 
														148,8,
														149,8, 
														150,6,
														-2,1000});

		// A single pair, 35,1000.
		Add("area3barwrenchidle", "level_3-4", new int[]{35, 1000});

		// 36,8 then -2,1000.
		Add("area3barwrench", "level_3-4", new int[]{36, 8,
														-2,1000});

		//natureGas
		Add("area3naturegas", "level_3-4", new int[]{	-1,30, 
															133,30});

		// 134, 135 and -1, each with 8.
		Add("area3flamewind", "level_3-4", new int[]{	134, 8,
														135, 8,
														-1, 8});

		// -1,10, then 26, 27, 28 and back down to 26, each with 10.
		Add("area3gibbsscreen", "level_3-4", new int[]{	-1,10,
														26,10,
														27,10,
														28,10,
														27,10,
														26,10});


		//gibbslava
		Add("area3gibbslavafall", "level_3-4", new int[]{	37,8,
															38,8,
															39,8,
															40,8
		});

		// 68, 69 and 70 in bursts between -1 pairs of 60, 90, 20 and 60.
		Add("area3trucklight", "level_3-4", new int[]{	-1,60,
														68,40,
														69,5,
														70,5,
														-1,90,
														68,10,
														70,10,
														68,5,
														69,5,
														70,5,
														-1,20,
														68,5,
														69,5,
														-1,60,
														68,5,
														69,5,
														68,5,
														69,5,
														68,5,
														69,5,
														68,5,
														69,10,
														70,10
		});

		// Ten consecutive first values, 58 to 67, each with 5.
		Add("area3gibbsbubbles1", "level_3-4", new int[]{	58,5,
															59,5,
															60,5,
															61,5,
															62,5,
															63,5,
															64,5,
															65,5,
															66,5,
															67,5});
		// The same ten pairs as area3gibbsbubbles1, starting at 63, on "Effects" with sorting
		// order 100.
		Add("area3gibbsbubbles2", "level_3-4", new int[]{	63,5,
															64,5,
															65,5,
															66,5,
															67,5,
															58,5,
															59,5,
															60,5,
															61,5,
															62,5
														}, false, new Rect(), false, "Effects", 100);

		// Twelve pairs, 45 to 56, with second values 3, 3, 4, 5, 5, 5 and then six 4s.
		Add("area3gibbslavasplash", "level_3-4", new int[]{	45,3,
															46,3,
															47,4,
															48,5,
															49,5,
															50,5,
															51,4,
															52,4,
															53,4,
															54,4,
															55,4,
															56,4
										});

		// Runs 89 to 95 twice, then ends with exactly the twelve pairs of area3gibbslavasplash.
		Add("area3gibbslavaerupt", "level_3-4", new int[]{	89,4,
															90,4,
															91,5,
															92,5,
															93,5,
															94,4,
															95,3,
															89,5,
															90,5,
															91,5,
															92,5,
															93,4,
															94,5,
															95,3,
															45,3,
															46,3,
															47,4,
															48,5,
															49,5,
															50,5,
															51,4,
															52,4,
															53,4,
															54,4,
															55,4,
															56,4
										});


		//fatalgibbs
		Add("area3gibbsfatal01", "level_3-4", new int[]{	57,1000});
		// Two pairs of 10: 73, then -1. Sorting order is 20 on "Level".
		Add("area3gibbsfatalwarn", "level_3-4", new int[]{	73,10,
															-1,10}, false, new Rect(), false, "Level", 20);

		// -1,8, then 74 to 85 at 8 each, then 86,32. Same layer and sorting as
		// area3gibbsfatalwarn.
		Add("area3gibbsfatalmelt", "level_3-4", new int[]{	-1,8,
															74,8,
															75,8,
															76,8,
															77,8,
															78,8,
															79,8,
															80,8,
															81,8,
															82,8,
															83,8,
															84,8,
															85,8,
															86,32
		}, false, new Rect(), false, "Level", 20);
		// Two pairs of 10: 87, then 88.
		Add("area3gibbsfatal02", "level_3-4", new int[]{	87,10,
															88,10});

		// A single pair, 71,1000.
		Add("area3gibbsfatalpanel1", "level_3-4", new int[]{71, 1000});
		// A single pair, 72,1000.
		Add("area3gibbsfatalpanel2", "level_3-4", new int[]{72, 1000});

		// 112 to 115 at 4 each. The trailing comma adds no element.
		Add("area3gibbsalarm1", "level_3-4", new int[]{	112,4,
															113,4,
															114,4,
															115,4,
		});

		// The same four pairs as area3gibbsalarm1, starting at 114.
		Add("area3gibbsalarm2", "level_3-4", new int[]{	114,4,
															115,4,
															112,4,
															113,4,
		});


		// Four consecutive first values, 129 to 132, each with 12.
		Add("area3stripesad", "level_3-4", new int[]{	129,12,
														130,12,
														131,12,
														132,12});

		// 127, 128, 127, then -1,30.
		Add("area3bluesquare", "level_3-4", new int[]{	127,6,
														128,60,
														127,6,
														-1, 30});

		// 123, 124 and -1, each with 12.
		Add("area3gibbsledgrid", "level_3-4", new int[]{	123,12,
															124, 12,
															-1, 12
		});

		// Two pairs of 12: 125, then 126.
		Add("area3gibbsheatlight", "level_3-4", new int[]{125,12, 126, 12});

		//taibatAkiraSign
		Add("area3akirsign", "level_3-5", new int[]{	1,60,
															-1, 4,
															1,4,
															-1, 3,
														1,4,
														-1, 60,
														1,8,
														-1,6});

		//taibatSalon
		Add("area3akiraledge", "level_3-5", new int[]{	32, 3,
														33, 3,
														34,2,
														35,1000
		});

		// Holds 31. area3akiraledge uses 32 to 35.
		Add("area3akiraledgeidle", "level_3-5", new int[]{	31,1000});

		//Kaneda
		Add("area3kaneda", "level_3-5", new int[]{	40,14,
														41,14,
														42,10,
														43,14,
														44,10,
														45,14,
														46,10,
														-2,1});

		// Holds 40, the opening value of area3kaneda.
		Add("area3kanedaidle", "level_3-5", new int[]{	40,1000});

		//conveyor
		Add("conbeltleft01", "level_3-5", new int[]{	-1,4,
														68,4,
														69, 4,
														70, 4});
		// The same shape as conbeltleft01 with 71 to 73.
		Add("conbeltleft02", "level_3-5", new int[]{	-1,4,
														71,4,
														72, 4,
														73, 4});


		// A single move group, 53,1000, at 0,0.
		Add("area3dooridle", "level_3-5", new int[]{53, 1000,0,0}
												  , true);
		// Two move groups on "Level" with sorting order 12: 60,24 and -2,1000.
		Add("area3dooropentop", "level_3-5", new int[]{60,24,0,0, -2, 1000,0,0}
												  , true ,new Rect(), false, "Level", 12);

		// Four groups, 54 to 57, each at 0,6, then -2,1000 at 0,0.
		Add("area3dooropen", "level_3-5", new int[]{54,6,0,6,
												    55,6,0,6,
													56,6,0,6,
													57,6,0,6, 
													-2, 1000,0,0}
												  , true);

		// 58,5 then 59,1000.
		Add("area3doorlamp", "level_3-5", new int[]{58,5,
													59,1000});




		//ringo part1
		Add("ringowheel1", "level_3-5a", new int[]{	0,2,
													1,2,
													2, 2});
		// The same three pairs as ringowheel1, starting at 1.
		Add("ringowheel2", "level_3-5a", new int[]{	1,2,
													2,2,
													0,2});
		// The same three pairs, starting at 2.
		Add("ringowheel3", "level_3-5a", new int[]{	2,2,
													0,2,
													1,2});

		// Two pairs of 3: 3, then 4.
		Add("ringoengine1", "level_3-5a", new int[]{	3,3,
														4,3});
		// ringoengine1 with its pairs swapped.
		Add("ringoengine2", "level_3-5a", new int[]{	4,3,
														3,3});

		//ringoEx
		Add("ringoexhaust1", "level_3-5a", new int[]{	5,3,
														6,3});

		// The same shape as ringoexhaust1 with 7 and 8.
		Add("ringoexhaust2", "level_3-5a", new int[]{	7,3,
														8,3});



		//area4
		Add("area4plant", "area4anim", new int[]{	0,18,
													1,18,
													2,18});

		// 3, 4, 5, then -2,1000.
		Add("area4elevator", "area4anim", new int[]{3,12, 4,8,5,8, -2, 1000});
		// The reverse of area4elevator's pairs: 5 and 4 at 8, then 3 held at 1000.
		Add("area4eleclose", "area4anim", new int[]{5,8,4,8,3, 1000});
		// Holds 3, the value that area4elevator starts on and area4eleclose ends on.
		Add("area4elestill",  "area4anim",new int[]{3, 1000});


		// 7, 8, 9, a -1,12, then 7, 8, 7 and -1,180.
		Add("area4doorhint", "area4anim", new int[]{	7,8,
														8,8,
														9,8,
														-1,12,
														7,8,
														8,8,
														7,8,
														-1,180
									});

		//vent
		Add("area4ventfan", "area4anim", new int[]{	107,12,
													108,12,
													109,12,
													110,12,
													-1,12
									});


		//neonwire
		Add("area4neonwire", "area4anim", new int[]{	124, 48,
														125,48});

		//robot

		Add("area4mechappear", "area4anim", new int[]{	104, 1,
														-2, 1000});

		// 104 to 106 at 10 each. area4mechappear uses 104 alone.
		Add("area4mechidle", "area4anim", new int[]{	104, 10,
														105, 10,
														106, 10});


		//techdoor
		Add("area4techdooridle", "area4anim", new int[]{	43, 1000});
		// 44 to 49 at 6 each, then -2,1000. area4techdooridle holds 43.
		Add("area4techdooropen", "area4anim", new int[]{	44,6,
															45,6,
															46,6,
															47,6,
															48,6,
															49,6,
															-2,1000});


		// A single pair, 10,1000.
		Add("area4windowidle", "area4anim", new int[]{	10,1000});

		// 11 to 15 with shrinking second values (12, 10, 6, 6, 5), then -2,0.
		Add("area4windowshut", "area4anim", new int[]{	11,12,
														12,10,
														13,6,
														14,6,
														15,5,
														-2,0});

		// 10004,1, then 16, 17 and 18,1000.
		Add("area4windowbreach", "area4anim", new int[]{	10004, 1,
															16, 5,
															17, 6,
															18, 1000});






		// Eight move groups, all at 0,0, alternating 19 and 20.
		Add("area4shotgunidle", "area4anim", new int[]{	19,20,0,0,
														20,20,0,0,
														19,20,0,0,
														20,20,0,0,
														19,12,0,0,
														20,12,0,0,
														19,10,0,0,
														20,10,0,0
									}, true);

		// Third values 17, 20, 29 with fourth values 0, then -2,0,0,0.
		Add("area4shotgunactive", "area4anim", new int[]{	21,4,17,0,
															22,3,20,0,
															23,3,29,0,
															-2,0,0,0
									}, true);

		// Moves back and forth between 70 and 73. Its second values total 433.
		Add("area4pistolidle", "area4anim", new int[]{	
														70,40,
														71,10,
														72,10,
														73,90,
														72,8,
														71,5,
														70,90,
														71,5,
														72,5,
														73,120,
														72,40,
														71,10
													}
									);

		// 74,10 then -2,0.
		Add("area4pistolactive", "area4anim", new int[]{74,10,-2,0});


		//signs
		Add("area4signexit", "area4anim", new int[]{	-1,60,
														80,8,
														81,8,
														82,8,
														83,8,
														84,60,
														83,8,
														82,8,
														81,8,
														80,8
									});

		// Two pairs of 60: 79, then -1.
		Add("area4signopen", "area4anim", new int[]{	79,60,
														-1,60
									});

		// -1, 102 and 103, each with 30.
		Add("area4signopen2", "area4anim", new int[]{	-1,30,
														102,30,
														103,30});

		// -1,8, then 86 to 93 at 8 each.
		Add("area4signtattoo", "area4anim", new int[]{	-1,8,
														86,8,
														87,8,
														88,8,
														89,8,
														90,8,
														91,8,
														92,8,
														93,8
									});

		// 85,60, -1,20, 85,20 and -1,20.
		Add("area4signfuture", "area4anim", new int[]{	85,60,
														-1, 20,
														85,20,
														-1,20
									});

		// 75, 76, 77, 76, each with 10.
		Add("area4signchewbacco", "area4anim", new int[]{	75,10,
															76,10,
															77,10,
															76,10
									});

		// Made of runs of the eight pairs 94 to 101, each run totalling 40. A -1,60 pair splits
		// the runs into two batches.
		Add("area4signchewbacco2", "area4anim", new int[]{	-1,60,
														94,5,
														95,5,
														96,5,
														97,5,
														98,5,
														99,5,
														100,5,
														101,5,
														94,5,
														95,5,
														96,5,
														97,5,
														98,5,
														99,5,
														100,5,
														101,5,
														-1,60,
														94,5,
														95,5,
														96,5,
														97,5,
														98,5,
														99,5,
														100,5,
														101,5,
														94,5,
														95,5,
														96,5,
														97,5,
														98,5,
														99,5,
														100,5,
														101,5,
														94,5,
														95,5,
														96,5,
														97,5,
														98,5,
														99,5,
														100,5,
														101,5,
														94,5,
														95,5,
														96,5,
														97,5,
														98,5,
														99,5,
														100,5,
														101,5
									});


		// 78 flashes in short pairs between -1 pairs, after a leading -1,120.
		Add("area4brokenstripe2", "area4anim", new int[]{	-1,120,
															78,3,
															-1,20,
															78,3,
															-1,3,
															78,3,
															-1,3,
															78,5,
															-1,10,
															78,3,
															-1,60,
															78,3,
															-1,3,
															78,3,
															-1,3,
															78,5,
															-1,3,
															78,3
									});

		//crab
		Add("area4crabidle1", "area4anim", new int[]{151, 120,
														10008, 1,
														152,5,
														153, 30,
														154,5,
														156, 30,
														154,5,
														153,5,
														155,30,
														153,5,
														154,5,
														152,5
									});


		// The same as area4crabidle1 except that it opens with 151,300 instead of 151,120.
		Add("area4crabidle2", "area4anim", new int[]{	151,300,
														10008, 1,
														152, 5,
														153, 30,
														154,5,
														156, 30,
														154,5,
														153,5,
														155,30,
														153,5,
														154,5,
														152,5
									});


		// 157 to 160 at 5 each, then -2,1000.
		Add("area4crabappear", "area4anim", new int[]{	157,5,
														158, 5,
														159, 5,
														160, 5,
														-2, 1000});



		//fog
		Add("area4secretneon", "level_4-1", new int[] {	28,45,
														-1,45}, false, new Rect(), false, "Walls", 5);

		Add("area4window1", "level_4-1", new int[] {	1,1000});//mothinvegas
		Add("area4window2", "level_4-1", new int[] {	2,1000});//balmain

		// 4 appears three times, separated by -1 pairs of 5 and 3, with 4,120 the longest.
		Add("area4blueneon", "level_4-1", new int[] {	4,60,
														-1,5,
														4,5,
														-1,3,
														4,120,
														-1,12});

		// Two pairs of 150: 15, then -1.
		Add("area4cassies01", "level_4-1", new int[] {	15,150,	
														-1,150});

		// Two pairs of 120: 5, then -1.
		Add("area4fries", "level_4-1", new int[] {	5,120,	
														-1,120});

		//excess
		Add("area4pub", "level_4-1", new int[] {	-1,40,
														9,40});

		// Two pairs of 80: -1, then 10.
		Add("area4hifi", "level_4-1", new int[] {	-1,80,
														10,80});

		// Two pairs of 60: 14, then -1.
		Add("area4ceejays", "level_4-1", new int[] {	14,60,
														-1,60});

		// 11 appears four times between -1 pairs, after a leading -1,90.
		Add("area4flicker", "level_4-1", new int[] {	-1,90,
														11,3,
														-1,2,
														11,2,
														-1,12,
														11,2,
														-1,60,
														11,3});

		//freezer
		Add("area4freezeridle", "level_4-1", new int[] {	27,1000});

		// Holds 27, the same value as area4freezeridle, for 60, then -2,1000.
		Add("area4freezerdoor", "level_4-1", new int[] {	27,60,	
														-2,1000});

		// 26,60 then -2,1000 on "Level" with sorting order 20.
		Add("area4freezerdent", "level_4-1", new int[] {	26,60,
														-2,1000}, false, new Rect(), false, "Level", 20);


		//sosobi
		Add("area4sosobi1", "level_4-1", new int[] {	87,60,	
														-1,60});

		// The same shape as area4sosobi1, using 88.
		Add("area4sosobi2", "level_4-1", new int[] {	88,60,	
														-1,60});


		//skydrone
		Add("area4secretvent", "level_4-1", new int[] {	64,2,	
														8,1000}, false, new Rect(), false, "Level", 600);

		// Four consecutive first values, 100 to 103, each with 10.
		Add("area4secventidle", "level_4-1", new int[] {	100,10,	
															101,10,
															102,10,
															103,10});
		// 19 appears seven times between -1 pairs. Its second values total 331.
		Add("area4laboursign", "level_4-1", new int[] {	19,6,
														-1,6,
														19,6,
														-1,60,
														19,4,
														-1,90,
														19,5,
														-1,4,
														19,6,
														-1,4,
														19,25,
														-1,6,
														19,30,
														-1,75});

		// Two pairs of 40 on one line: 20, then -1.
		Add("area4redkanji01", "level_4-1", new int[]{20,40, -1,40});
		// 21 appears four times between -1 pairs of 3, 140, 6 and 60.
		Add("area4brokenstripe", "level_4-1", new int[] {	21,3,
															-1,3,
															21,3,
															-1,140,
															21,12,
															-1,6,
															21,6,
															-1,60});

		// 41, 42, 43 and 42 at 6 each, then -1,180.
		Add("area4tileshine", "level_4-1", new int[] {	41,6,
														42,6,
														43,6,
														42,6,
														-1,180
									});


		// 44 to 46 at 12 each.
		Add("area4tileshimmer", "level_4-1", new int[] {	44,12,
														45,12,
														46, 12
		});


		//dudson
		Add("area4dudsondoor", "level_4-1", new int[] {	66,8,	
														67,200,
														-2,0});

		// -1 followed by 23 to 25, each with 10.
		Add("area4dudsonkogs", "level_4-1", new int[] {	-1,10,
														23,10,
														24, 10,
														25, 10});
		// Four consecutive first values, 60 to 63, each with 6.
		Add("area4dudsonflame", "level_4-1", new int[] {	60,6,
															61,6,
															62, 6,
															63, 6});

		// 31, 32, 33 and 32 with second values 30, 10, 20, 10.
		Add("area4dronecrateidle", "level_4-1", new int[] {	31,30,
																32,10,
																33,20,
																32,10});

		// Starts on 33, a value area4dronecrateidle also uses, runs 34 to 39, then -2,0.
		Add("area4dronecrateappear", "level_4-1", new int[] {	33,30,
																34,8,
																35,7,
																36,6,
																37,6,	
																38,6,
																39,6,
																-2,0});

		// 70, 71, 72 and 71 with 30, 10, 20, 10, the same second values as area4dronecrateidle.
		Add("area4crabcrateidle", "level_4-1", new int[] {	70,30,
															71,10,
															72,20,
															71,10});

		// Starts on 72 from area4crabcrateidle, runs 73 to 77, then ends on 78,1000.
		Add("area4crabcrateappear", "level_4-1", new int[] {	72,10,
																73,8,
																74,8,
																75,8,
																76,8,
																77,6,
																78,1000});


		//level4
		Add ("area4desu", "level_4-2", new int[]{	-1,30,
													10,6,
													11,6,
													12,6,
													13,6,
													-1,6,
													10,6,
													11,6,
													12,6,
													13,6,
													10,6,
													11,6,
													12,6,
													13,6});

		// 17,120 then -2,0 on one line.
		Add("area4windownblind", "level_4-2", new int[]{17,120, -2,0});

		// -1,12, then 32 to 36 at 12 each.
		Add ("area4hotsoup", "level_4-2", new int[]{-1,12,
													32,12,
													33,12,
													34,12,
													35,12,
													36,12});

		// 37,120 then -1,180.
		Add("area4small2light", "level_4-2", new int[]{	37,120,
														-1,180});

		// Two pairs of 60: -1, then 38.
		Add("area4vhsrentals", "level_4-2", new int[]{-1,60,
													38,60});


		// 39,8 and 39,5 between -1 pairs of 60, 30 and 120.
		Add("area4goodfood", "level_4-2", new int[] {-1,60,
														39,8,
														-1,30,
														39,5,
														-1,120});


		// -1,180 then 40,12.
		Add("area4walkers", "level_4-2", new int[] {	-1,180,
														40,12});

		// A single pair, 41,1000.
		Add("area4brickidle", "level_4-2", new int[] {	41,1000});
		// Holds 41 for 1, then 10003,1 and -2,1000.
		Add("area4brickbreak", "level_4-2", new int[] {	41,1,
														10003,1,
														-2,1000});

		// A single pair, 43,1000.
		Add("area4brickidle2", "level_4-2", new int[] {	43,1000
													});
		// The same shape as area4brickbreak with 43 and 10005.
		Add("area4brickbreak2", "level_4-2", new int[] {	43,1,
															10005,1,
															-2,1000
														});


		// A single pair, 57,1000, on "Level" with sorting order 8.
		Add("area4brickidle3", "level_4-2", new int[] {	57,1000
													}, false, new Rect(), false, "Level", 8);
		// 57,1, 10006,1 and -2,1000, with the same sorting order 8 as area4brickidle3.
		Add("area4brickbreak3", "level_4-2", new int[] {	57,1,
															10006,1,
															-2,1000
													}, false, new Rect(), false, "Level", 8);

		// Two pairs of 4: 0, then 1.
		Add("area4rotor1", "level_4-2", new int[] {0,4, 1, 4});
		// area4rotor1 with its pairs swapped.
		Add("area4rotor2", "level_4-2", new int[] {1,4, 0, 4});


		// A single pair, 14,1000.
		Add("area4mutantspawnidle1", "level_4-2", new int[] {	14,1000});
		// The same 14,1000 as a move group at 0,0.
		Add("area4mutantspawnidle2", "level_4-2", new int[] {	14,1000,0,0
		                                            }, true);
		// 14 and 15 at 14 each, then 16,1000.
		Add("area4mutantspawn1", "level_4-2", new int[] {	14,14,
															15,14,
															16,1000});

		// The same first values as area4mutantspawn1 but with move set. Read in fours, the groups
		// are 14,14,0,0, then 15,14,12,0, then 16,1000,32,0.
		Add("area4mutantspawn2", "level_4-2", new int[] {	14,14,0,0,
															15,14,
															12,0,
															16,1000,
															32,0}, true);

		// -1,90, 24,5, -1,30: 125 in all.
		Add("area4light1", "level_4-2", new int[] {-1,90,
														24,5,
													-1,30});
		// -1,100, 25,5, -1,20: also 125.
		Add("area4light2", "level_4-2", new int[] {-1,100,
														25,5,
													-1,20});
		// -1,110, 26,5, -1,10: also 125.
		Add("area4light3", "level_4-2", new int[] {-1,110,
														26,5,
													-1,10});
		// -1,120 then 27,5, again 125 in total, so the lit pair moves 10 later in each of
		// area4light1 to area4light4.
		Add("area4light4", "level_4-2", new int[] {-1,120,
														27,5});

		//LMSC
		Add("area4lantern", "level_4-3", new int[] {	0,26,
															1,26,
															2,26,
															1,26});

		// A single pair, 4,1000.
		Add("area4goldtounge", "level_4-3", new int[] {	4, 1000});
		// 10004,1 in front of 29,1000.
		Add("area4wallbreach", "level_4-3", new int[] {	10004,1,
														29, 1000});

		// 3,12 groups with fourth values 0, 0, 1, 2, 1 after a -1,4 group.
		Add("area4apply", "level_4-3", new int[] {	3, 12,0,0,
														-1, 4,0,0,
														3, 12,0,0,
														3, 12,0,1,
														3, 12,0,2,
														3, 12,0,1}, true);

		// 16,4 at 1,0 and 16,50, then 10009,1, then 15,1000.
		Add("area4mechbrick", "level_4-3", new int[] {	16, 4,1,0,
														16, 50,0,0,
														10009,1,0,0,
														15, 1000,0,0}, true);

		// 70,4 then 71,1000, with Rect(0,0,24,27) and start-at-kill set.
		Add("area4popsign01", "level_4-3", new int[]{70, 4, 71, 1000}, false, new Rect(0,0,24,27), true);
		// The same as area4popsign01 with 72 and 73.
		Add("area4popsign02", "level_4-3", new int[]{72, 4, 73, 1000}, false, new Rect(0,0,24,27), true);
		// The same with 74 and 75.
		Add("area4popsign03", "level_4-3", new int[]{74, 4, 75, 1000}, false, new Rect(0,0,24,27), true);
		// The same with 76 and 77.
		Add("area4popsign04", "level_4-3", new int[]{76, 4, 77, 1000}, false, new Rect(0,0,24,27), true);
		// The same with 78 and 79.
		Add("area4popsign05", "level_4-3", new int[]{78, 4, 79, 1000}, false, new Rect(0,0,24,27), true);
		// 10007,1 then -2,1000, with the same Rect(0,0,24,27) as the popsign entries.
		Add("area4popsignfx", "level_4-3", new int[]{10007, 1, -2, 1000}, false, new Rect(0,0,24,27), true);


		// A single move group, 7,1000, at 0,0.
		Add("area4statue", "level_4-3", new int[] {	7, 1000,0,0}, true);


		// 7, 9 and 8 with small third values, then 10 to 14 with third values climbing to 19, then
		// -2.
		Add("area4ninjastatue", "level_4-3", new int[] {	7,4,1,0,
															7,12,0,0,
															7,3,1,0,
															7,12,0,0,
															9,5,0,0,
															8,8,0,0,
															9,5,0,0,
															7,12,0,0,
															10,3,1,0,
															10,6,0,0,
															11,3,-1,0,
															11,6,0,0,
															12,4,4,0,
															13,5,10,0,
															14,4,19,0,
															-2,0,0,0}, true);

		// Its last seven groups before -2 (10,3,1,0 through 14,4,19,0) are the same as
		// ninjastatue's last seven.
		Add("ninjastatarcade", "level_4-3", new int[] {	9,6,0,0,
														8,6,0,0,
														9,6,0,0,
														7,6,0,0,
														10,3,1,0,
														10,6,0,0,
														11,3,-1,0,
														11,6,0,0,
														12,4,4,0,
														13,5,10,0,
														14,4,19,0,
														-2,0,0,0}, true);


		// 64 to 68, then -1,180.
		Add("museumglass01", "level_4-3", new int[] {	64, 6,
														65, 4,
														66, 4,
														67, 4,
														68, 4,
														-1, 180
												});

		// Move groups using 64, 65, 80, 81, 67 and 68. The last two sit at 53,14, followed by
		// -1,240.
		Add("museumglass02", "level_4-3", new int[] {	64, 6, 0,0,
														65, 4, 0,0,
														80, 4, 0,0,
														81, 4, 10,0,
														67, 4, 53,14,
														68, 4, 53,14,
														-1, 240,0,0
		}, true);


		// -1,1 then -2,1000.
		Add("museumanimkill", "level_4-3", new int[]{-1, 1,
													-2, 1000});
		// The same two pairs as museumanimkill, written as move groups at 0,0.
		Add("museumanimkill02", "level_4-3", new int[]{-1, 1,0,0,
													-2, 1000,0,0
		}, true);

		// Four consecutive first values, 32 to 35, each with 12.
		Add("museumsign", "level_4-3", new int[] {	32, 12,
													33, 12,
													34, 12,
													35, 12});

		// 48 to 51 at 8 each.
		Add("museumalarm1", "level_4-3", new int[] {	48, 8,
													49, 8,
													50, 8,
													51, 8});

		// The same four pairs as museumalarm1, starting at 50.
		Add("museumalarm2", "level_4-3", new int[] {	50, 8,
													51, 8,
													48, 8,
													49, 8});

		// 45,20, 46,10, then 47,1000.
		Add("hiddendooropen", "level_4-3", new int[] {	45, 20,
														46, 10,
														47, 1000});

		// 82 and 83 blink between -1,5 pairs, with 84,130 and 85,80 the longest.
		Add("gizmo", "level_4-3", new int[] {	-1,60,
														82,10,
														-1, 10,
														83, 10,
														84, 130,
														82, 5,
														-1, 5,
														83, 5,
														-1, 5,
														82, 5,
														-1, 5,
														83, 5,
														-1, 5,
														82, 5,
														-1, 5,
														83, 5,
														84, 105,
														85, 80,
														84,75,
														-1,35});

		// Contains two -1 pairs in a row (-1,200 then -1,5) near its end.
		Add("gizmoeyes", "level_4-3", new int[] {	-1,40,
													86,20,
													-1, 5,
													86, 20,
													-1, 5,
													89, 130,
													86, 10,
													87, 20,
													86, 5,
													-1,5,
													86,5,
													88, 15,
													-1,5,
													86, 5,
													-1, 5,
													86, 5,
													-1, 5,
													86, 5,
													-1, 5,
													86, 5,
													-1, 5,
													86, 5,
													-1, 5,
													86, 5,
													-1, 200,
													-1, 5,
													86, 10,
													-1, 5,
													86, 10
		});


		//lastEpisode
		Add("area4bandit01", "level_4-4", new int[]{	-1,18,
														1,18});

		// The same 18/18 shape as area4bandit01, using 8.
		Add("area4bandit02", "level_4-4", new int[]{	-1,18,
														8,18});

		// Runs 2 to 4 up, repeats 5 to 7 five times at 5 each, then 4 to 2 down, after -1,60.
		Add("area4banditgame", "level_4-4", new int[]{	-1,60,
														2,12,
														3,10,
														4,8,
														5,5,
														6,5,
														7,5,
														5,5,
														6,5,
														7,5,
														5,5,
														6,5,
														7,5,
														5,5,
														6,5,
														7,5,
														5,5,
														6,5,
														7,5,
														4,8,
														3,10,
														2,12});

		// The same pairs as area4banditgame, on "Level" with sorting order 10030.
		Add("area4banditgame2", "level_4-4", new int[]{		-1,60,
															2, 12,
															3, 10,
															4, 8,
															5, 5,
															6, 5,
															7, 5,
															5, 5,
															6, 5,
															7, 5,
															5, 5,
															6, 5,
															7, 5,
															5, 5,
															6, 5,
															7, 5,
															5, 5,
															6, 5,
															7, 5,
															4, 8,
															3, 10,
															2, 12
												}, false, new Rect(), false, "Level", 10030);

		// 10001,1 then 100,1000, with sorting order 10050.
		Add("area4banditoff", "level_4-4", new int[]{	10001, 1,
														100, 1000
													}, false, new Rect(), false, "Level", 10050);

		// 100 alternates with -1,8 pairs, with three 10001,1 pairs among them. It ends on 100,1000
		// at sorting order 10050.
		Add("area4banditoff2", "level_4-4", new int[]{	10001, 1,
														-1, 8,
														100, 8,
														-1, 8,
														100, 8,
														-1, 8,
														100, 8,
														10001, 1,
														-1, 8,
														100, 30,
														10001, 1,
														100, 1000
												}, false, new Rect(), false, "Level", 10050);



		// Eleven 97,6 groups: the third values step by 5 from 0 to 50 while the fourth rise to 40,
		// fall to 0 and rise again to 20. The closing -1,66 equals 11 times 6.
		Add("area4bulblight", "level_4-4", new int[]{	97,6,0,0,
														97,6,5,10,
														97,6,10,20,
														97,6,15,30,
														97,6,20,40,
														97,6,25,30,
														97,6,30,20,
														97,6,35,10,
														97,6,40,0,
														97,6,45,10,
														97,6,50,20,
														-1,66,0,0
													}, true);


		// -1,8, then 51 to 57 at 8 each.
		Add("area4lightswipe1", "level_4-4", new int[]{-1,8,
														51, 8,
														52, 8,
														53, 8,
														54, 8,
														55, 8,
														56, 8,
														57, 8
		});

		// The same eight pairs as area4lightswipe1, starting at 54.
		Add("area4lightswipe2", "level_4-4", new int[]{54, 8,
														55, 8,
														56, 8,
														57, 8,
														-1, 8,
														51, 8,
														52, 8,
														53, 8
	});

		// Two pairs of 20: -1, then 58.
		Add("area4rng", "level_4-4", new int[]{-1,20,
														58,20});

		// Two pairs of 60: 59, then -1.
		Add("area4bonusspin", "level_4-4", new int[]{59, 60,
														-1,60});


		// -1,120, then 60 to 66 at 7 each, then two 66,10 between -1,10 pairs.
		Add("area4astra", "level_4-4", new int[]{-1, 120,
														60,7, 
														61,7, 
														62,7, 
														63,7, 
														64,7, 
														65,7,
														66,7,
														-1, 10,
														66, 10,
														-1, 10,
														66,10});


		// 68, 69, 70 and back at 12 each, then -1,60.
		Add("area4sticklight", "level_4-4", new int[]{	68, 12,
														69,12,
														70,12,
														69,12,
														68,12,
														-1,60});


		// A single move group, 82,1000, at 0,0.
		Add("cyraslotidle", "level_4-4", new int[]{82,1000,0,0}, true);

		// 10007,1 at 0,0, then 83 and 84 with third values stepping from -1 to -6. It ends on
		// 84,1000.
		Add("cyraslot01", "level_4-4", new int[]{10007,1,0,0,
													83,7,-1,-3,
													84,5,-2,-4,
													84,5,-3,-1,
													84,5,-4,0,
													84,5,-5,-1,
													84,1000,-6,0}, true);

		// 85 and 86 with third values from -4 to -10. It ends on 86,1000.
		Add("cyraslot02", "level_4-4", new int[]{	85,7,-4,-5,
													86,5,-5,-6,
													86,5,-6,-3,
													86,5,-7,0,
													86,5,-8,-1,
													86,5,-9,0,
													86,1000,-10,0}, true);

		// Opens with 10001,1 instead of the 10007,1 used by cyraslot01 and cyraslot04. Its third
		// values rise to 7.
		Add("cyraslot03", "level_4-4", new int[]{10001,1,0,0,
													87,7,-1,-6,
													88,5,2,-5,
													88,5,3,-3,
													88,5,4,-1,
													88,5,5,-2,
													88,1000,7,-1}, true);

		// 10007,1, then 89 and 90 with third values down to -4, ending on 90,1000.
		Add("cyraslot04", "level_4-4", new int[]{10007,1,0,0,
													89,7,-1,-2,
													90,5,-2,-1,
													90,5,-3,0,
													90,1000,-4,0}, true);

		// Three pairs on one line: -1, 12 and 13, each with 16.
		Add("area4cyralava", "level_4-4", new int[]{-1, 16, 12, 16, 13, 16});

		// 16,75 then -2,1000.
		Add("area4eledown", "level_4-4", new int[]{16, 75,	-2,1000});
		// 72,300 then -2,1000.
		Add("area4eleup", "level_4-4", new int[]{72, 300,	-2,1000});	

		// Five consecutive first values, 26 to 30, each with 10.
		Add("area4deckard", "level_4-4", new int[]{	26,10,
													27,10,
													28,10,
													29,10,
													30,10});
		// 31,480, then 32 to 35, ending on 36,1000.
		Add("area4roy", "level_4-4", new int[]{	31, 480,
												32, 16,
												33, 12,
												34, 10,
												35, 16,
												36, 1000});




		// 17 and 18 at 7 each, then -2,1000. area4dooridle holds 16.
		Add("area4dooropen", "level_4-5", new int[]{	17,7,
														18,7,
														-2,1000});

		// A single pair, 16,1000.
		Add("area4dooridle", "level_4-5", new int[]{	16,1000});

		// 33,4 appears three times between -1 pairs of 120, 4 and 180.
		Add("area4enjoyad", "level_4-5", new int[]{	33,4,
														-1, 120,
														33,4,
														-1, 4,
														33,4,
														-1, 180});

		// Four consecutive first values, 48 to 51, each with 7.
		Add("area4candleburn", "level_4-5", new int[]{	48,7,
														49,7,
														50,7,
														51,7});

		// 54 and 55 at 7 each, then 56,1000.
		Add("area4frenzyvent", "level_4-5", new int[]{54,7,
														55,7,
														56,1000});

		// 43 to 45 at 7 each, then -2,1000. area4door2idle holds 42.
		Add("area4door2open", "level_4-5", new int[]{	43,7,
														44,7,
														45,7,
														-2,1000});


		// A single pair, 42,1000.
		Add("area4door2idle", "level_4-5", new int[]{	42,1000});


		// 64,6 then 65,1000.
		Add("shogunwindowcrash", "level_4-5a", new int[]{	64,6,
															65,1000});

		// 93,16, 67,12, then 68,1000.
		Add("elevatorindicator", "level_4-5a", new int[]{	93,16,
															67, 12,
															68,1000});

		// A single pair, 92,1000.
		Add("elevatorindidle", "level_4-5a", new int[]{	92,1000});

		// 99,14 and -1,14 on "Level" with sorting order 1.
		Add("shogunele", "level_4-5a", new int[]{99, 14,
												-1, 14}, false, new Rect(), false, "Level", 1);

		//roofshot
		Add("roofshotfx1", "level_4-5a", new int[]{	15,3,0,0,
													16, 3,-5,0,
													17,3,5,0,
													18,3,1,0,
													19,3,-1,0,
													-2,0,0,0}, true);


		// Four move groups: only the last moves, to 0,-6, before -2.
		Add("roofshotfx2", "level_4-5a", new int[]{	20,2,0,0,
													21, 3,0,0,
													22,4,0,0,
													23,4,0,-6,
													-2,0,0,0}, true);

		// The third values fall from 0 to -31 while the fourth dip to -2.
		Add("roofsmokefx1", "level_4-5a", new int[]{24, 5,0,0,
													25, 5,-20,0,
													26,5,-24,-1,
													27,5,-27,-1,
													28,5,-31,-2,
													-2,0,0,0}, true);
		// The third and fourth values both fall, reaching -19,-31.
		Add("roofsmokefx2", "level_4-5a", new int[]{29, 6,0,0,
													30, 6,-11,-8,
													31,6,-16,-18,
													32,6,-19,-31,
													-2,0,0,0}, true);

		// The third values fall 0, -6, -10, -15 while the fourth stay 0.
		Add("roofsmokerug", "level_4-5a", new int[]{33, 4,0,0,
													34, 4,-6,0,
													35, 4,-10,0,
													36,4,-15,0,
													-2,0,0,0}, true);

		// Eight consecutive first values, 53 to 60, each with 5.
		Add("roofsawfx", "level_4-5a", new int[]{53,5,
													54,5,
													55, 5,
													56,5,
													57,5,
													58,5,
													59,5,
													60,5});

		// 4 to 11 with 11,120 the longest, then back through 12, 7, 6, 5, 4, and -2,0.
		Add("roofhatchopen", "level_4-5a", new int[]{	4,5,
														5,5,
														6,5,
														7,5,
														8,8,
														9,8,
														10,8,
														11,120,
														12,5,
														7,5,
														6,5,
														5,5,
														4,5,
														-2,0});

		// 2, 38, 39 at 5 each, then -2,0.
		Add("roofhatchhint", "level_4-5a", new int[]{	2,5,
														38,5,
														39,5,
														-2,0});



		// Eight groups of 2,10 whose third and fourth values stay between -3 and 3.
		Add("shoguncrash", "level_4-5b", new int[]{	2, 10,0,0,
													2, 10, 2,1,	
													2, 10, 0, 3,
													2, 10, -1, 2,
													2, 10, 0, -1,
													2, 10, 2, -3,
													2, 10, 0, -2,
													2, 10, -2, -1}, true);
		// Three consecutive first values, 13 to 15, each with 5.
		Add("shogunplatform01", "level_4-5b", new int[]{13, 5,
														14, 5,
														15, 5});
		// 19 to 21, each with 6.
		Add("shogunplatform02", "level_4-5b", new int[]{19, 6,
														20, 6,
														21, 6});
		// 50 to 52, each with 7.
		Add("shogunplatform03", "level_4-5b", new int[]{50, 7,
														51, 7,
														52, 7});
		// 53 to 55, each with 7.
		Add("shogunplatform04", "level_4-5b", new int[]{53, 7,
														54, 7,
														55, 7});
		// 56 to 58, each with 5.
		Add("shogunplatform05", "level_4-5b", new int[]{56, 5,
														57, 5,
														58, 5});
		// 59 to 61, each with 6.
		Add("shogunplatform06", "level_4-5b", new int[]{59, 6,
														60, 6,
														61, 6});
		// 62 to 64, each with 6.
		Add("shogunplatform07", "level_4-5b", new int[]{62, 6,
														63, 6,
														64, 6});
		// 46 to 49 at 4 each, on "Level" with sorting order -20.
		Add("shogunbuildingloop1", "level_4-5b", new int[]{46, 4,
														47, 4, 
														48, 4,
														49, 4}, false, new Rect(), false, "Level", -20);
		
	}


	/// <summary>
	/// Wraps one entry and stores it under inName. Its optional parameters default to no move, a
	/// zero-sized Rect, no start-at-kill, layer "Level" and sorting order 10. Because they are
	/// positional, callers that want a layer or sorting order must also pass the earlier three.
	/// </summary>
	void Add(string inName, string inGfxName, int[] inAnim, bool inMove = false, Rect inHitRect = new Rect(), bool inStartAtKill = false, string inLayer = "Level", int inSortingOrder = 10)
	{
		// A new AnimData per call, so no two keys share one AnimData object.
		AnimData a = new AnimData();
		a.gfxName = inGfxName;
		// Stores the caller's array reference. Each call in the constructor passes its own new
		// array, so no two entries share an array.
		a.anim = inAnim;
		a.layer = inLayer;
		a.sorting = inSortingOrder;
		a.move = inMove;
		a.hitRect = inHitRect;
		a.startAtKill = inStartAtKill;

		// Dictionary.Add throws ArgumentException if inName is already present and
		// ArgumentNullException if it is null. Either one stops the constructor.
		anims.Add(inName, a);
	}

	/// <summary>
	/// Returns the stored AnimData itself, not a copy. Changing its fields or array changes what
	/// every later caller gets for that key.
	/// </summary>
	public AnimData GetAnimData(string inKey)
	{
		// Checking first turns a missing key into a warning and a null result instead of a
		// KeyNotFoundException. A null inKey still throws ArgumentNullException here.
		if(!anims.ContainsKey(inKey)){
			// The warning names the missing key and does not stop execution.
			Debug.LogWarning("*** WARNING: Animation '" + inKey + "' is missing from AnimValues.cs !! ***");
			// Callers receive null for any name not added in the constructor and must check for it
			// before use.
			return null;
		}

	   // Reached only after ContainsKey succeeded, so the indexer cannot throw here.
	   return anims[inKey];
   }
}
