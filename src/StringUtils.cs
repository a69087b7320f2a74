/*
 * Static helpers for display text: a random pet name picked from a fixed list, a very large
 * integer split into a short number and its "-illion" scale word, and a millisecond count written
 * as hours, minutes and seconds. The methods are independent and can be called in any order; the
 * name picker is the only one that uses the shared random generator.
 */
using System;
using System.Text;
using ScottGarland;

public class StringUtils {
    /// <summary>
    /// Seeded with the current second of the minute, so there are only 60 possible seeds (0 to 59),
    /// and runs started on the same second produce the same sequence of names.
    /// </summary>
    private static Random rand= new Random(DateTime.Now.Second);
    
    public static string GenACatName() {
        string[] catNames = {"Bella","Tigger","Chloe","Shadow","Luna","Oreo","Oliver","Kitty","Lucy","Molly","Jasper","Smokey","Gizmo","Simba","Tiger",
            "Charlie","Angel","Jack","Lily","Peanut","Toby","Baby","Loki","Midnight","Milo","Princess","Sophie","Harley","Max","Missy","Rocky","Zoe",
            "Coco","Misty","Nala","Oscar","Pepper","Sasha","Buddy","Pumpkin","Kiki","Mittens","Bailey","Callie","Lucky","Patches","Simon","Garfield",
            "George","Maggie","Sammy","Sebastian","Boots","Cali","Felix","Lilly","Phoebe","Sassy","Tucker","Bandit","Dexter","Fiona","Jake","Precious","Romeo",
            "Snickers","Socks","Daisy","Gracie","Lola","Sadie","Sox","Casper","Fluffy","Marley","Minnie","Sweetie","Ziggy","Belle","Blackie","Chester","Frankie",
            "Ginger","Muffin","Murphy","Rusty","Scooter","Batman","Boo","Cleo","Izzy","Jasmine","Mimi","Sugar","Cupcake","Dusty","Leo","Noodle","Panda","Peaches",
            "Salem","Spike","Zeus","Zoey","Blue","Buster","Elvis","Magic","Monkey","Ollie","Sam","Samantha","Sheba","Snowy","Stella","Whiskers","Willow","Yuki",
            "Bob","Booboo","Butters","Cosmo","Cuddles","Eli","Ella","Emma","Gypsy","Jax","Jelly Bean","Jinx","Joey","Junior","Louie","Mia","Miss Kitty","Mocha",
            "Pinky","Riley","Sami","Sissy","Sonny","Sunshine","Teddy","Thomas","Abby","Ash","Bear","Blaze","Boo Boo","Chance","Emmy","Fred","Hazel","Holly",
            "Jackson","Jazzy","Kitten","Mac","Madison","Neko","Nemo","Olive","Pearl","Penny","Rascal","Raven","Smudge","Snowball","Storm","Stormy","Stripe",
            "Sylvester","Tabitha","Taz","Tinkerbell","Tommy","Xena","Alice","Amber","Annie","Ariel","Baby Girl","Baby Kitty","Benny","Binx","Bobo","Buffy",
            "Carmen","Cinnamon","Cody","Domino","Ebony","Freddie","Frisky","Gidget","Gus","Isis","Jade","Jazz","Jezzabelle","Kitkat","Libby","Lilo","Logan",
            "Merlin","Millie","Mojo","Munchkin","Natasha","Ninja","Onyx","Ozzy","Pandora","Pepsi","Quinn","Rex","Rosie","Roxy","Ruby","Shelby","Skittles","Sparky",
            "Stewie","Sushi","Tess","Thor","Tiger Lily","Timmy","Tipper","Wally","Yoshi","Zelda","Alex","Ashley","Baloo","Banshee","Bean","Benji","Bert","Bety",
            "Billie","Booger","Bubby","Bud","Calli","Chase","Cheyenne","Cinder","Clyde","Cocoa","Cole","Dallas","Esme","Evie","Finnegan","Gabby","Gigi","Hannah",
            "Harley Quinn","Heidi","Hope","Hunter","Inky","Isabella","Itty Bitty","Ivy","Jesse","Jezebel","Juno","Keekee","Lacey","Leia","Little Man","Louis",
            "Lucifer","Lulu","Mae","Maya","Mickey","Mika","Miles","Ming","Mischief","Monster","Mouse","Nikki","Olivia","Otis","Pablo","Patrick","Pebbles",
            "Phoenix","Pickles","Piper","Pixie","Polly","Pookie","Poppy","Puff","Robin",};
        // Next's upper bound is exclusive, so every index from 0 to the last name can be picked
        // and none lies out of range.
        return catNames[rand.Next(0, catNames.Length)];
    }
    
    //service functions
    public static string[] Number2Text (BigInteger num)
    {
        // The result is a pair: [0] holds the number text and [1] the scale word, which is empty
        // below a million.
        string[] result = new string[2];
        // Below a million the value fits an int and is shown whole with group separators, so
        // 999999 gives "999,999" and no scale word.
        if (num<1000000){
            result[0] = string.Format("{0:N0}",BigInteger.ToInt32(num));
            result[1] = string.Empty;
            return result;
        }

        string end = "illion";
        
        string[] divs = {"m","b","tr","quadr","quint","sext","sept","oct","non"};
        string[] para1 = { string.Empty, "un", "duo", "tre", "quattuor", "quin", "sex", "septen", "octo", "novem" };
		string[] para10 = { string.Empty, "dec", "vigint", "trigint", "quadragint", "quinquagint", "sexagint", "septuagint", "octogint", "nonagint" };
		string[] para100 = { string.Empty, "cent", "ducent", "trecent", "quadringent", "quingent", "sescent", "septingent", "octingent", "nongent", "mill" };

        string sn = num.ToString();
		int totalLen = sn.Length-1;
		// divindex is the number of three-digit groups to drop, one per scale step: 7 to 9 digits
		// give 1 (million), 10 to 12 digits give 2 (billion), and so on.
		int divindex = (totalLen-3)/3;

		// Keeping the first length minus 3·divindex digits always leaves 4 to 6 digits, so scaling
		// by 0.001 gives a value of at least 1 and under 1000. For example, 1,234,567,890 has 10
		// digits and divindex 2, so "1234" is kept and shown as "1.23" with "billion".
		sn = sn.Substring(0,sn.Length-3*divindex);
		double dv = Convert.ToDouble(sn);
		dv *=0.001;
        result[0] = string.Format("{0:F2}",dv);

        // Scales 1 to 9 are read from divs at index divindex − 1. From 10 on, the word is built
        // from units, tens and hundreds prefixes; divindex 12 gives "duo" + "dec" + "" + "illion"
        // = "duodecillion".
        if (divindex<10) {
			result[1] = divs[divindex - 1]+end;
		} else {
			result[1] = para1[divindex%10];
			result[1]+=para10[divindex%100/10];
			result[1]+=para100[divindex/100]+end;
		}
        
        return result;
    }
    public static  string TimeToString(double millis) {
		TimeSpan timeSpan = TimeSpan.FromMilliseconds(millis);
		int sec= timeSpan.Seconds;
		int min= timeSpan.Minutes;
		int hours= timeSpan.Hours;
		int day = timeSpan.Days;

		StringBuilder sb = new StringBuilder(16);
		// Days are folded into the hour count so it keeps climbing past 24, and milliseconds are
		// dropped. For example, 90,061,000 ms is 1 day, 1 h, 1 min and 1 s, which becomes
		// "25:01:01".
		int hrs = day*24+hours;
		sb.AppendFormat("{0:00}:{1:00}:{2:00}",hrs, min, sec);
		return sb.ToString();
	}
}
