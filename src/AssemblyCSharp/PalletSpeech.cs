/*
 * Supplies a random line of dialogue for a pallet, chosen by personality and situation, from a
 * static table that is built on the first lookup. getSpeech calls init when the shared table is
 * still null, then picks one entry uniformly at random with Unity's Random.Range. Strings may
 * contain line breaks so the text shows on several lines.
 */
using UnityEngine;
using System.Collections.Generic;
using static Pallet;

namespace AssemblyCSharp
{
	public class PalletSpeech
	{
		/// <summary>
		/// Maps personality to speech type to candidate lines. It stays null until the first
		/// getSpeech call fills it, and every caller shares it.
		/// </summary>
		static Dictionary<PersonalityType,Dictionary<SpeechType,List<string>>> _dict;

		public PalletSpeech ()
		{

		}

		/// <summary>
		/// Builds the whole table in one pass. After each _dict.Add, dict is pointed at a fresh
		/// inner dictionary, so the entries of the personality just stored are left unchanged.
		/// </summary>
		static void init(){
			_dict = new Dictionary<PersonalityType, Dictionary<SpeechType, List<string>>>();

			Dictionary<SpeechType,List<string>> dict = new Dictionary<SpeechType, List<string>>();

			dict.Add(SpeechType.failed, new List<string>{"Are you crazy?!\nBe careful with me!","Come on!\nBe careful!","What are\nyou doing?!"});
			dict.Add(SpeechType.lowerlift, new List<string>{"Put me\ndown here!","This is the place!","Put me down,\nput me down!"});
			dict.Add(SpeechType.intruck, new List<string>{"Are we ever\ngetting there?","Are we there soon?"});
			dict.Add(SpeechType.onground, new List<string>{"Pick me up!\nPick me up!","Come on!\nPick me up!"});
			dict.Add(SpeechType.deliver, new List<string>{"OK\nLets go!","Lets get going!"});
			_dict.Add(PersonalityType.angry,dict);

			dict = new Dictionary<SpeechType, List<string>>();
			
			dict.Add(SpeechType.failed, new List<string>{"Please be\ncareful...","That hurt :("});
			dict.Add(SpeechType.lowerlift, new List<string>{"Please drop\nme here.","This would\nbe great","If you could drop\nme here please."});
			dict.Add(SpeechType.intruck, new List<string>{"Are we getting\nthere soon?"});
			dict.Add(SpeechType.onground, new List<string>{"Please pick\nme up."});
			dict.Add(SpeechType.deliver, new List<string>{"Lets go please.","Thank you"});
			_dict.Add(PersonalityType.polite,dict);

			dict = new Dictionary<SpeechType, List<string>>();
			
			dict.Add(SpeechType.failed, new List<string>{"Hodor!","Umghhf!","Huffghh!"});
			dict.Add(SpeechType.lowerlift, new List<string>{"Me schleep har","Gohf drop here"});
			dict.Add(SpeechType.intruck, new List<string>{"Humfli Gummhff?"});
			dict.Add(SpeechType.onground, new List<string>{"Goofgi!\nGoffgi!"});
			dict.Add(SpeechType.deliver, new List<string>{"Hodor!","Carry me?"});
			_dict.Add(PersonalityType.retarded,dict);


			dict = new Dictionary<SpeechType, List<string>>();
			
			dict.Add(SpeechType.failed, new List<string>{"Aj!","Va forsiktig!","Sluta krocka!","Va pysslar\ndu med?","Akta sillen!"});
			dict.Add(SpeechType.lowerlift, new List<string>{"Har blir bra!","Slapp av mig!","Slapp!"});
			dict.Add(SpeechType.intruck, new List<string>{"Skynda!\nSkynda!","e vi framme\nsnart?"});
			dict.Add(SpeechType.onground, new List<string>{"Plocka upp\nmig da!"});
			dict.Add(SpeechType.deliver, new List<string>{"Da kor vi!","Mot\navlastnings-\nplatsen!","Hupphupp!"});
			_dict.Add(PersonalityType.swedish,dict);


		}

		public static string getSpeech(PersonalityType personality, SpeechType speech){
			if(_dict==null){
				init();
			}

			// A personality or speech type missing from the table yields null, so callers must
			// handle a missing line.
			if(_dict.ContainsKey(personality) && _dict[personality].ContainsKey(speech)){
				List<string> list = _dict[personality][speech];
				// The int overload of Random.Range excludes its upper bound, so a three-entry list
				// gives index 0, 1 or 2. Every list in the table has at least one entry.
				return list[Random.Range(0, list.Count)];
			} else {
				return null;
			}
		}

	}
}
