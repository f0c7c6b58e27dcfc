/*
 * Stand-in for the BFG publisher SDK (Big Fish Games: ads, rating, more games, purchase),
 * which is not available here. It exports the functions that BFG.cs and NativeMethods.cs
 * import with [DllImport("__Internal")]; each one only prints one line to standard error,
 * "[BFG] <function>(<arguments>)". No purchase is ever confirmed.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

static void say(const char *line)
{
	fprintf(stderr, "[BFG] %s\n", line);
	fflush(stderr);
}

void _logEvent(const char *eventName)
{
	fprintf(stderr, "[BFG] _logEvent(\"%s\")\n", eventName ? eventName : "");
	fflush(stderr);
}

void _logEventWithParams(const char *eventName, const char *params)
{
	fprintf(stderr, "[BFG] _logEventWithParams(\"%s\", \"%s\")\n",
	        eventName ? eventName : "", params ? params : "");
	fflush(stderr);
}

void _activateMoreGames(void) { say("_activateMoreGames()"); }
void _activateRating(void)    { say("_activateRating()"); }
void _activateAds(void)       { say("_activateAds()"); }
void _deactivateAds(void)     { say("_deactivateAds()"); }
void _activateSplash(void)    { say("_activateSplash()"); }
void _activateSupport(void)   { say("_activateSupport()"); }
void _tellAFriend(void)       { say("_tellAFriend()"); }

/* No store here: the purchase is never confirmed and nothing is sent back to the game. */
void _buyFullGame(void)
{
	say("_buyFullGame() - purchase not confirmed (no store in this stand-in)");
}

/* The bundle id from BFG_BUNDLE_ID ("" when unset); malloc'd, since .NET frees it with free(). */
char *_getBundleId(void)
{
	const char *id = getenv("BFG_BUNDLE_ID");
	char *copy;

	if (id == NULL)
		id = "";
	copy = malloc(strlen(id) + 1);
	if (copy != NULL)
		strcpy(copy, id);
	fprintf(stderr, "[BFG] _getBundleId() -> \"%s\"\n", id);
	fflush(stderr);
	return copy;
}
