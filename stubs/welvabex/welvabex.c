/*
 * Stand-in for the welvabex platform SDK's native library (libwelvabex.so), which the managed side
 * in src/welvabex imports through DllImport("welvabex"). Written from those callers.
 *
 * Local work is real: preferences, goods, the player's profile and rank scores, sign-in and the
 * string maps. It is kept in one store file, welvabex_store.txt, in the folder named by the
 * environment variable WELVABEX_DATA_DIR (the working folder when unset). The file is loaded at
 * first use and written on each change (preference writes with flush false wait for a flush).
 * Format: a comment line starting with '#', then one entry a line, KEY<TAB>VALUE, where a
 * backslash, tab, newline and carriage return inside a key or value are written \\ \t \n \r.
 * Keys: pref.<key> = i:<int> | f:<float> | s:<text>; goods.<board>.<goodsId> = <count>;
 * user.<board>.name|sex|image; rank.<board>.all, rank.<board>.week = <score>,
 * rank.<board>.week_start = <days since 1970-01-01 of the Monday of that week score>;
 * sign.<id>.last = <yyyyMMdd>, sign.<id>.num = <count>.
 *
 * There is no service here: leaderboard network calls succeed locally (return 0), every ad
 * position is ready and an opened ad succeeds and grants its reward, share and cross-promotion
 * are unavailable, the exit dialog is confirmed, comments are available, the bad-word filter
 * has no list, crash reporting does nothing, and the signature check always refuses.
 * Toasts and analytics events each print one line to standard output:
 *   [toast] TEXT
 *   [event] NAME[ KEY=VALUE...]
 *   [event] startLevel NAME
 *   [event] finishLevel NAME[ REASON]
 */
#include <pthread.h>
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <time.h>

#define S(x) ((x) ? (x) : "")

typedef char *(*CreateStringFunc)(const char *str);

static char *dup_str(const char *s)
{
	size_t n = strlen(S(s));
	char *d = malloc(n + 1);
	memcpy(d, S(s), n + 1);
	return d;
}

/* printf into a new malloc'd string */
static char *fmt_str(const char *fmt, ...)
{
	va_list ap;
	int n;
	char *buf;
	va_start(ap, fmt);
	n = vsnprintf(NULL, 0, fmt, ap);
	va_end(ap);
	buf = malloc((size_t)n + 1);
	va_start(ap, fmt);
	vsnprintf(buf, (size_t)n + 1, fmt, ap);
	va_end(ap);
	return buf;
}

/* ------ string map (cmap) ------ */

typedef struct {
	int count;
	char **keys;
	char **values; /* NULL for a null managed string */
} cmap;

void *welvabex_cmap_init_str_str(void)
{
	return calloc(1, sizeof(cmap));
}

void welvabex_cmap_setValue_str_str(void *p, const char *key, const char *value)
{
	cmap *m = p;
	int i;
	for (i = 0; i < m->count; i++) {
		if (strcmp(m->keys[i], S(key)) == 0) {
			free(m->values[i]);
			m->values[i] = value ? dup_str(value) : NULL;
			return;
		}
	}
	m->keys = realloc(m->keys, sizeof(char *) * (size_t)(m->count + 1));
	m->values = realloc(m->values, sizeof(char *) * (size_t)(m->count + 1));
	m->keys[m->count] = dup_str(key);
	m->values[m->count] = value ? dup_str(value) : NULL;
	m->count++;
}

void welvabex_cmap_cleanup(void *p)
{
	cmap *m = p;
	int i;
	if (!m)
		return;
	for (i = 0; i < m->count; i++) {
		free(m->keys[i]);
		free(m->values[i]);
	}
	free(m->keys);
	free(m->values);
	free(m);
}

static const char *cmap_get(const cmap *m, const char *key)
{
	int i;
	for (i = 0; m && i < m->count; i++)
		if (strcmp(m->keys[i], key) == 0)
			return m->values[i];
	return NULL;
}

/* ------ the store ------ */

typedef struct {
	char *key;
	char *value;
} entry;

static pthread_mutex_t g_store_lock = PTHREAD_MUTEX_INITIALIZER;
static entry *g_entries;
static int g_count;
static int g_loaded;
static char *g_dir;
static char *g_path;

static int store_find(const char *key)
{
	int i;
	for (i = 0; i < g_count; i++)
		if (strcmp(g_entries[i].key, key) == 0)
			return i;
	return -1;
}

static const char *store_get(const char *key)
{
	int i = store_find(key);
	return i < 0 ? NULL : g_entries[i].value;
}

static void store_put(char *key, char *value) /* takes both strings */
{
	int i = store_find(key);
	if (i >= 0) {
		free(key);
		free(g_entries[i].value);
		g_entries[i].value = value;
		return;
	}
	g_entries = realloc(g_entries, sizeof(entry) * (size_t)(g_count + 1));
	g_entries[g_count].key = key;
	g_entries[g_count].value = value;
	g_count++;
}

static void store_set(const char *key, const char *value)
{
	store_put(dup_str(key), dup_str(value));
}

static void store_set_int(const char *key, long value)
{
	store_put(dup_str(key), fmt_str("%ld", value));
}

static long store_get_int(const char *key, long def)
{
	const char *v = store_get(key);
	return v ? strtol(v, NULL, 10) : def;
}

static void store_delete(const char *key)
{
	int i = store_find(key);
	if (i < 0)
		return;
	free(g_entries[i].key);
	free(g_entries[i].value);
	memmove(&g_entries[i], &g_entries[i + 1], sizeof(entry) * (size_t)(g_count - i - 1));
	g_count--;
}

static char *unescape(const char *s, size_t n)
{
	char *d = malloc(n + 1);
	size_t i, j = 0;
	for (i = 0; i < n; i++) {
		if (s[i] == '\\' && i + 1 < n) {
			i++;
			d[j++] = s[i] == 't' ? '\t' : s[i] == 'n' ? '\n' : s[i] == 'r' ? '\r' : s[i];
		} else {
			d[j++] = s[i];
		}
	}
	d[j] = 0;
	return d;
}

static void write_escaped(FILE *f, const char *s)
{
	for (; *s; s++) {
		switch (*s) {
		case '\\': fputs("\\\\", f); break;
		case '\t': fputs("\\t", f); break;
		case '\n': fputs("\\n", f); break;
		case '\r': fputs("\\r", f); break;
		default: fputc(*s, f);
		}
	}
}

static void store_load(void)
{
	const char *dir;
	FILE *f;
	char *data = NULL, *line, *end, *tab;
	size_t size = 0, n;
	char chunk[4096];

	if (g_loaded)
		return;
	g_loaded = 1;
	dir = getenv("WELVABEX_DATA_DIR");
	g_dir = dup_str(dir && *dir ? dir : ".");
	g_path = fmt_str("%s/welvabex_store.txt", g_dir);

	f = fopen(g_path, "rb");
	if (!f)
		return;
	while ((n = fread(chunk, 1, sizeof chunk, f)) > 0) {
		data = realloc(data, size + n + 1);
		memcpy(data + size, chunk, n);
		size += n;
	}
	fclose(f);
	if (!data)
		return;
	data[size] = 0;
	for (line = data; line < data + size; line = end + 1) {
		end = strchr(line, '\n');
		if (!end)
			end = data + size;
		tab = memchr(line, '\t', (size_t)(end - line));
		if (line[0] != '#' && tab)
			store_put(unescape(line, (size_t)(tab - line)), unescape(tab + 1, (size_t)(end - tab - 1)));
	}
	free(data);
}

static void store_save(void)
{
	char *tmp = fmt_str("%s.tmp", g_path);
	FILE *f;
	int i;

	mkdir(g_dir, 0777);
	f = fopen(tmp, "wb");
	if (f) {
		fputs("# welvabex store: KEY<TAB>VALUE a line, with \\\\ \\t \\n \\r escaped\n", f);
		for (i = 0; i < g_count; i++) {
			write_escaped(f, g_entries[i].key);
			fputc('\t', f);
			write_escaped(f, g_entries[i].value);
			fputc('\n', f);
		}
		if (fclose(f) == 0)
			rename(tmp, g_path);
	}
	free(tmp);
}

static void lock_store(void)
{
	pthread_mutex_lock(&g_store_lock);
	store_load();
}

static void unlock_store(void)
{
	pthread_mutex_unlock(&g_store_lock);
}

/* ------ the app thread (SdkLoader) ------ */

typedef void (*RequestAppThreadFunc)(void);
typedef void (*IdFlagCallback)(int callbackId, int flag);
typedef void (*IdCallback)(int callbackId);
typedef void (*ShareResponseCallback)(int result, const char *reason);

/* one answer to the managed side: exactly one of the three callbacks is set */
typedef struct app_task {
	IdFlagCallback idFlag;
	IdCallback id;
	ShareResponseCallback share;
	int callbackId;
	int value;
	const char *text;
	struct app_task *next;
} app_task;

static pthread_mutex_t g_task_lock = PTHREAD_MUTEX_INITIALIZER;
static app_task *g_task_head, *g_task_tail;
static RequestAppThreadFunc g_request_app_thread;
static pthread_t g_app_thread;
static int g_app_thread_known;

static void run_task(const app_task *t)
{
	if (t->idFlag)
		t->idFlag(t->callbackId, t->value);
	else if (t->id)
		t->id(t->callbackId);
	else if (t->share)
		t->share(t->value, t->text);
}

/* Answers on the app thread: at once when called there (or before SdkLoader is set up), else
 * queued, and the managed side is asked to call Welvabex_SdkLoader_dispatchAppThread there. */
static void answer(app_task t)
{
	app_task *q;
	if (!g_request_app_thread || !g_app_thread_known || pthread_equal(pthread_self(), g_app_thread)) {
		run_task(&t);
		return;
	}
	q = malloc(sizeof *q);
	*q = t;
	q->next = NULL;
	pthread_mutex_lock(&g_task_lock);
	if (g_task_tail)
		g_task_tail->next = q;
	else
		g_task_head = q;
	g_task_tail = q;
	pthread_mutex_unlock(&g_task_lock);
	g_request_app_thread();
}

void Welvabex_SdkLoader_init(void)
{
	g_app_thread = pthread_self();
	g_app_thread_known = 1;
}

void Welvabex_SdkLoader_setRequestAppThreadFunc(RequestAppThreadFunc func)
{
	g_request_app_thread = func;
}

void Welvabex_SdkLoader_dispatchAppThread(void)
{
	app_task *t, *next;
	pthread_mutex_lock(&g_task_lock);
	t = g_task_head;
	g_task_head = g_task_tail = NULL;
	pthread_mutex_unlock(&g_task_lock);
	for (; t; t = next) {
		next = t->next;
		run_task(t);
		free(t);
	}
}

void Welvabex_SdkLoader_addSearchPath(const char *path)
{
	(void)path;
}

/* ------ GamePreferences ------ */

static char *pref_key(const char *key)
{
	return fmt_str("pref.%s", S(key));
}

/* the stored value of a preference of the given type ('i', 'f', 's'), or NULL */
static const char *pref_get(const char *key, char type)
{
	char *k = pref_key(key);
	const char *v = store_get(k);
	free(k);
	return v && v[0] == type && v[1] == ':' ? v + 2 : NULL;
}

static void pref_set(const char *key, char *value, int flush) /* takes value */
{
	store_put(pref_key(key), value);
	if (flush)
		store_save();
}

int Welvabex_GamePreferences_getInt(const char *key, int defaultValue)
{
	const char *v;
	int ret;
	lock_store();
	v = pref_get(key, 'i');
	ret = v ? (int)strtol(v, NULL, 10) : defaultValue;
	unlock_store();
	return ret;
}

void Welvabex_GamePreferences_setInt(const char *key, int value, int flush)
{
	lock_store();
	pref_set(key, fmt_str("i:%d", value), flush);
	unlock_store();
}

float Welvabex_GamePreferences_getFloat(const char *key, float defaultValue)
{
	const char *v;
	float ret;
	lock_store();
	v = pref_get(key, 'f');
	ret = v ? strtof(v, NULL) : defaultValue;
	unlock_store();
	return ret;
}

void Welvabex_GamePreferences_setFloat(const char *key, float value, int flush)
{
	lock_store();
	pref_set(key, fmt_str("f:%.9g", (double)value), flush);
	unlock_store();
}

/* The managed side passes a function that turns a char* into its string; the char* it returns
 * is the marshalled copy, which the runtime frees after reading this function's result. */
char *Welvabex_GamePreferences_getString(const char *key, const char *defaultValue, CreateStringFunc createString)
{
	const char *v;
	char *copy;
	char *ret;
	lock_store();
	v = pref_get(key, 's');
	copy = v ? dup_str(v) : NULL;
	unlock_store();
	ret = createString(copy ? copy : defaultValue);
	free(copy);
	return ret;
}

void Welvabex_GamePreferences_setString(const char *key, const char *value, int flush)
{
	lock_store();
	pref_set(key, fmt_str("s:%s", S(value)), flush);
	unlock_store();
}

void Welvabex_GamePreferences_flush(void)
{
	lock_store();
	store_save();
	unlock_store();
}

int Welvabex_GamePreferences_hasKey(const char *key)
{
	char *k;
	int ret;
	lock_store();
	k = pref_key(key);
	ret = store_find(k) >= 0;
	free(k);
	unlock_store();
	return ret;
}

void Welvabex_GamePreferences_deleteKey(const char *key, int flush)
{
	char *k;
	lock_store();
	k = pref_key(key);
	store_delete(k);
	free(k);
	if (flush)
		store_save();
	unlock_store();
}

/* ------ dates ------ */

/* days since 1970-01-01 of a proleptic Gregorian date */
static long days_from_civil(long y, long m, long d)
{
	long era, yoe, doy, doe;
	y -= m <= 2;
	era = (y >= 0 ? y : y - 399) / 400;
	yoe = y - era * 400;
	doy = (153 * (m + (m > 2 ? -3 : 9)) + 2) / 5 + d - 1;
	doe = yoe * 365 + yoe / 4 - yoe / 100 + doy;
	return era * 146097 + doe - 719468;
}

static long days_of_date(int yyyymmdd)
{
	return days_from_civil(yyyymmdd / 10000, yyyymmdd / 100 % 100, yyyymmdd % 100);
}

static int today(void)
{
	time_t now = time(NULL);
	struct tm tm;
	localtime_r(&now, &tm);
	return (tm.tm_year + 1900) * 10000 + (tm.tm_mon + 1) * 100 + tm.tm_mday;
}

/* days since 1970-01-01 of this week's Monday */
static long this_week_start(void)
{
	long d = days_of_date(today());
	return d - ((d % 7 + 7 + 3) % 7); /* 1970-01-01 was a Thursday */
}

/* ------ GameRank: goods, profile, scores ------ */

static char *goods_key(const char *board, int goodsId)
{
	return fmt_str("goods.%s.%d", S(board), goodsId);
}

void Welvabex_GameRank_setDefaultGoodsNum(const char *mode_id, int goodsId, int goodsNum)
{
	char *k;
	lock_store();
	k = goods_key(mode_id, goodsId);
	if (store_find(k) < 0) {
		store_set_int(k, goodsNum);
		store_save();
	}
	free(k);
	unlock_store();
}

int Welvabex_GameRank_getSelfGoods(const char *mode_id, int goodsId, int defNum)
{
	char *k;
	int ret;
	lock_store();
	k = goods_key(mode_id, goodsId);
	if (store_find(k) < 0) {
		store_set_int(k, defNum);
		store_save();
	}
	ret = (int)store_get_int(k, defNum);
	free(k);
	unlock_store();
	return ret;
}

void Welvabex_GameRank_setSelfGoods(const char *mode_id, int goodsId, int goodsNum)
{
	char *k;
	lock_store();
	k = goods_key(mode_id, goodsId);
	store_set_int(k, goodsNum);
	store_save();
	free(k);
	unlock_store();
}

void Welvabex_GameRank_addSelfGoods(const char *mode_id, int goodsId, int goodsNum, int defNum)
{
	char *k;
	lock_store();
	k = goods_key(mode_id, goodsId);
	store_set_int(k, store_get_int(k, defNum) + goodsNum);
	store_save();
	free(k);
	unlock_store();
}

/* true when there were at least goodsNum and they were taken */
int Welvabex_GameRank_useSelfGoods(const char *mode_id, int goodsId, int goodsNum, int defNum)
{
	char *k;
	long have;
	int ret;
	lock_store();
	k = goods_key(mode_id, goodsId);
	have = store_get_int(k, defNum);
	ret = have >= goodsNum;
	store_set_int(k, ret ? have - goodsNum : have);
	store_save();
	free(k);
	unlock_store();
	return ret;
}

typedef struct {
	char *userId;
	char *userName;
	int sex;
	char *headImgUrl;
	char *score_week;
	char *score_all;
} UserInfo_c;

typedef struct {
	int rankId;
	char *userId;
	char *userName;
	int sex;
	char *headImgUrl;
	char *score;
} RankItem_c;

#define LOCAL_USER_ID "local"

static const char *const user_fields[3][2] = {
	{ "user_name", "name" }, { "user_sex", "sex" }, { "user_image", "image" },
};

/* sets the profile fields the map holds; only the absent ones when onlyAbsent */
static void user_apply(const char *board, const cmap *m, int onlyAbsent)
{
	int i;
	for (i = 0; i < 3; i++) {
		const char *v = cmap_get(m, user_fields[i][0]);
		char *k = fmt_str("user.%s.%s", S(board), user_fields[i][1]);
		if (v && !(onlyAbsent && store_find(k) >= 0))
			store_set(k, v);
		free(k);
	}
	store_save();
}

static char *user_get(const char *board, const char *field)
{
	char *k = fmt_str("user.%s.%s", S(board), field);
	char *v = dup_str(store_get(k));
	free(k);
	return v;
}

/* the player's score on a board, "" when none: "week" gives this week's best, else the best */
static char *score_get(const char *board, const char *rank_mode)
{
	char *k, *ret;
	if (rank_mode && strcmp(rank_mode, "week") == 0) {
		k = fmt_str("rank.%s.week_start", S(board));
		if (store_get_int(k, -1) != this_week_start()) {
			free(k);
			return dup_str("");
		}
		free(k);
		k = fmt_str("rank.%s.week", S(board));
	} else {
		k = fmt_str("rank.%s.all", S(board));
	}
	ret = dup_str(store_get(k));
	free(k);
	return ret;
}

/* keeps the higher of the stored score and the new one (the new one when either is no number) */
static void score_keep_best(const char *key, const char *score, int reset)
{
	const char *old = store_get(key);
	char *e1, *e2;
	double o, n;
	if (old && !reset && *old && *S(score)) {
		o = strtod(old, &e1);
		n = strtod(score, &e2);
		if (!*e1 && !*e2 && o >= n)
			return;
	}
	store_set(key, score);
}

void Welvabex_GameRank_setDefaultUserInfo(const char *mode_id, void *userParams)
{
	lock_store();
	user_apply(mode_id, userParams, 1);
	unlock_store();
}

int Welvabex_GameRank_submitUserInfoSync(const char *mode_id, void *userParams)
{
	lock_store();
	user_apply(mode_id, userParams, 0);
	unlock_store();
	return 0;
}

void Welvabex_GameRank_getSelfInfo(const char *mode_id, UserInfo_c **userInfo)
{
	UserInfo_c *u = malloc(sizeof *u);
	char *sex;
	lock_store();
	u->userId = dup_str(LOCAL_USER_ID);
	u->userName = user_get(mode_id, "name");
	sex = user_get(mode_id, "sex");
	u->sex = atoi(sex);
	free(sex);
	u->headImgUrl = user_get(mode_id, "image");
	u->score_week = score_get(mode_id, "week");
	u->score_all = score_get(mode_id, "all");
	unlock_store();
	*userInfo = u;
}

void Welvabex_GameRank_cleanupUserInfo(UserInfo_c **userInfo)
{
	UserInfo_c *u = *userInfo;
	if (!u)
		return;
	free(u->userId);
	free(u->userName);
	free(u->headImgUrl);
	free(u->score_week);
	free(u->score_all);
	free(u);
	*userInfo = NULL;
}

int Welvabex_GameRank_submitRankScoreSync(const char *mode_id, const char *score)
{
	char *k, *ks;
	long week = this_week_start();
	lock_store();
	k = fmt_str("rank.%s.all", S(mode_id));
	score_keep_best(k, score, 0);
	free(k);
	k = fmt_str("rank.%s.week", S(mode_id));
	ks = fmt_str("rank.%s.week_start", S(mode_id));
	score_keep_best(k, score, store_get_int(ks, -1) != week);
	store_set_int(ks, week);
	free(k);
	free(ks);
	store_save();
	unlock_store();
	return 0;
}

int Welvabex_GameRank_updateRankInfoLocal(const char *mode_id, const char *rank_mode)
{
	(void)mode_id;
	(void)rank_mode;
	return 0;
}

int Welvabex_GameRank_updateRankInfoNetSync(const char *mode_id, const char *rank_mode)
{
	(void)mode_id;
	(void)rank_mode;
	return 0;
}

/* The board holds the local player only: one row when there is a score for that mode. The array
 * has one zeroed element past its end, so that cleanup finds where it ends. */
void Welvabex_GameRank_getRankInfo(const char *mode_id, const char *rank_mode, RankItem_c **rankItemArr, int *rankItemArrSize)
{
	char *score, *sex;
	RankItem_c *items;
	lock_store();
	score = score_get(mode_id, rank_mode);
	if (!*score) {
		free(score);
		unlock_store();
		*rankItemArr = NULL;
		*rankItemArrSize = 0;
		return;
	}
	items = calloc(2, sizeof(RankItem_c));
	items[0].rankId = 1;
	items[0].userId = dup_str(LOCAL_USER_ID);
	items[0].userName = user_get(mode_id, "name");
	sex = user_get(mode_id, "sex");
	items[0].sex = atoi(sex);
	free(sex);
	items[0].headImgUrl = user_get(mode_id, "image");
	items[0].score = score;
	unlock_store();
	*rankItemArr = items;
	*rankItemArrSize = 1;
}

void Welvabex_GameRank_cleanupRankInfo(RankItem_c **rankItemArr)
{
	RankItem_c *item;
	if (!*rankItemArr)
		return;
	for (item = *rankItemArr; item->userId; item++) {
		free(item->userId);
		free(item->userName);
		free(item->headImgUrl);
		free(item->score);
	}
	free(*rankItemArr);
	*rankItemArr = NULL;
}

/* 1 when the player has a score on that board and mode, else 0 (unknown) */
int Welvabex_GameRank_getSelfRankId(const char *mode_id, const char *rank_mode)
{
	char *score;
	int ret;
	lock_store();
	score = score_get(mode_id, rank_mode);
	ret = *score ? 1 : 0;
	free(score);
	unlock_store();
	return ret;
}

void Welvabex_GameRank_getSelfRankScore(const char *mode_id, const char *rank_mode, char *paramBuffer, int paramBufferSize)
{
	char *score;
	lock_store();
	score = score_get(mode_id, rank_mode);
	unlock_store();
	if (paramBuffer && paramBufferSize > 0)
		snprintf(paramBuffer, (size_t)paramBufferSize, "%s", score);
	free(score);
}

/* ------ GameSign ------ */

int Welvabex_GameSign_getCurrentDate(void)
{
	return today();
}

int Welvabex_GameSign_getIntervalDay(int date1, int date2)
{
	return (int)(days_of_date(date2) - days_of_date(date1));
}

static long sign_get(const char *mode_id, const char *field)
{
	char *k = fmt_str("sign.%s.%s", S(mode_id), field);
	long v = store_get_int(k, 0);
	free(k);
	return v;
}

static void sign_set(const char *mode_id, const char *field, long value)
{
	char *k = fmt_str("sign.%s.%s", S(mode_id), field);
	store_set_int(k, value);
	free(k);
}

int Welvabex_GameSign_getLastSignDate(const char *mode_id)
{
	int ret;
	lock_store();
	ret = (int)sign_get(mode_id, "last");
	unlock_store();
	return ret;
}

int Welvabex_GameSign_getSignNum(const char *mode_id)
{
	int ret;
	lock_store();
	ret = (int)sign_get(mode_id, "num");
	unlock_store();
	return ret;
}

void Welvabex_GameSign_resetSignNum(const char *mode_id)
{
	lock_store();
	sign_set(mode_id, "num", 0);
	store_save();
	unlock_store();
}

int Welvabex_GameSign_isNeedSign(const char *mode_id)
{
	int ret;
	lock_store();
	ret = sign_get(mode_id, "last") != today();
	unlock_store();
	return ret;
}

/* 0 when signed now, 1 when already signed today */
int Welvabex_GameSign_signSync(const char *mode_id)
{
	int ret = 1;
	int now = today();
	lock_store();
	if (sign_get(mode_id, "last") != now) {
		sign_set(mode_id, "last", now);
		sign_set(mode_id, "num", sign_get(mode_id, "num") + 1);
		store_save();
		ret = 0;
	}
	unlock_store();
	return ret;
}

/* days from the last sign-in to today, 0 when never signed */
int Welvabex_GameSign_getLastAndCurrentIntervalSignDay(const char *mode_id)
{
	int last;
	lock_store();
	last = (int)sign_get(mode_id, "last");
	unlock_store();
	return last ? Welvabex_GameSign_getIntervalDay(last, today()) : 0;
}

/* ------ EntryptInt ------ */

static unsigned int mix32(unsigned int h)
{
	h ^= h >> 16;
	h *= 0x85ebca6bu;
	h ^= h >> 13;
	h *= 0xc2b2ae35u;
	h ^= h >> 16;
	return h;
}

static unsigned int salt_key(int random)
{
	return (unsigned int)random * 0x9e3779b1u;
}

int Welvabex_EntryptInt_computeHash(int encryptInt, int random)
{
	return (int)mix32((unsigned int)encryptInt ^ mix32((unsigned int)random * 0xcc9e2d51u));
}

void Welvabex_EntryptInt_encryptValue(int value, int random, int *encryptInt, int *hash)
{
	*encryptInt = (int)((unsigned int)value ^ salt_key(random));
	*hash = Welvabex_EntryptInt_computeHash(*encryptInt, random);
}

/* decodes whatever the hash says; verify tells a tampered value */
void Welvabex_EntryptInt_decryptValue(int encryptInt, int random, int hash, int *value)
{
	(void)hash;
	*value = (int)((unsigned int)encryptInt ^ salt_key(random));
}

int Welvabex_EntryptInt_verify(int encryptInt, int random, int hash)
{
	return Welvabex_EntryptInt_computeHash(encryptInt, random) == hash;
}

/* ------ LyGames ------ */

int Welvabex_Games_checkSignature(void)
{
	return 0; /* always refuses */
}

void Welvabex_Games_showToast(const char *text)
{
	printf("[toast] %s\n", S(text));
	fflush(stdout);
}

char *Welvabex_Games_getPrjectId(CreateStringFunc createString)
{
	return createString("local");
}

void Welvabex_Games_openExitGame(int callbackId, IdFlagCallback callback)
{
	app_task t = { 0 };
	if (!callback)
		return;
	t.idFlag = callback;
	t.callbackId = callbackId;
	t.value = 1; /* the player confirms */
	answer(t);
}

int Welvabex_Games_isComment(void)
{
	return 1;
}

void Welvabex_Games_openComment(int callbackId, IdCallback callback)
{
	app_task t = { 0 };
	if (!callback)
		return;
	t.id = callback;
	t.callbackId = callbackId;
	answer(t);
}

int Welvabex_Games_openWhShare(void)
{
	return 0;
}

char *Welvabex_Games_getWhShareIconPath(CreateStringFunc createString)
{
	return createString("");
}

int Welvabex_Games_fetchPromoteAppData(const char *key)
{
	(void)key;
	return 0; /* no promote data */
}

int Welvabex_Games_openPromoteAppData(int promoteAppDataId)
{
	(void)promoteAppDataId;
	return 0;
}

char *Welvabex_Games_getPromoteAppDataIconPath(int promoteAppDataId, CreateStringFunc createString)
{
	(void)promoteAppDataId;
	return createString("");
}

int Welvabex_Games_isBadWord(const char *text)
{
	(void)text;
	return 0;
}

/* ------ LyAds ------ */

void Welvabex_Ads_openAd(const char *position, int callbackId, IdFlagCallback openAdResultCallback, IdFlagCallback onAdCloseCallback)
{
	app_task t = { 0 };
	(void)position;
	t.callbackId = callbackId;
	t.value = 1; /* opened; closed with the reward granted */
	if (openAdResultCallback) {
		t.idFlag = openAdResultCallback;
		answer(t);
	}
	if (onAdCloseCallback) {
		t.idFlag = onAdCloseCallback;
		answer(t);
	}
}

void Welvabex_Ads_closeAd(const char *position)
{
	(void)position;
}

int Welvabex_Ads_isAdReady(const char *position)
{
	(void)position;
	return 1;
}

int Welvabex_Ads_getAdPositionParamInt(const char *position, const char *key, int defaultValue)
{
	(void)position;
	(void)key;
	return defaultValue;
}

/* no native ad exists here: every field is empty */
void Welvabex_Ads_getNativeAdDataValue(int nativeAdDataId, const char *key, char *paramBuffer, int paramBufferSize)
{
	(void)nativeAdDataId;
	(void)key;
	if (paramBuffer && paramBufferSize > 0)
		paramBuffer[0] = 0;
}

void Welvabex_Ads_nativeAdDataOnExposured(int nativeAdDataId, const char *from)
{
	(void)nativeAdDataId;
	(void)from;
}

void Welvabex_Ads_nativeAdDataOnClicked(int nativeAdDataId, const char *from)
{
	(void)nativeAdDataId;
	(void)from;
}

void Welvabex_Ads_destroyNativeAdData(int nativeAdDataId)
{
	(void)nativeAdDataId;
}

/* ------ LyAnalytics, LyCrash ------ */

void Welvabex_Analytics_eventNum(const char *eventName)
{
	printf("[event] %s\n", S(eventName));
	fflush(stdout);
}

void Welvabex_Analytics_eventNum2(const char *eventName, void *eventParams)
{
	cmap *m = eventParams;
	int i;
	flockfile(stdout);
	printf("[event] %s", S(eventName));
	for (i = 0; m && i < m->count; i++)
		printf(" %s=%s", m->keys[i], S(m->values[i]));
	printf("\n");
	fflush(stdout);
	funlockfile(stdout);
}

void Welvabex_Analytics_startLevel(const char *levelName)
{
	printf("[event] startLevel %s\n", S(levelName));
	fflush(stdout);
}

void Welvabex_Analytics_finishLevel(const char *levelName, const char *reason)
{
	printf("[event] finishLevel %s%s%s\n", S(levelName), *S(reason) ? " " : "", S(reason));
	fflush(stdout);
}

void Welvabex_Crash_init(void)
{
}

/* ------ LyShare ------ */

int Welvabex_Share_isEnableShare(void)
{
	return 0;
}

int Welvabex_Share_isSupportShare(void)
{
	return 0;
}

int Welvabex_Share_isSupportShare2(int sharePlatform)
{
	(void)sharePlatform;
	return 0;
}

void Welvabex_Share_quickShare(ShareResponseCallback callback)
{
	app_task t = { 0 };
	if (!callback)
		return;
	t.share = callback;
	t.value = 1; /* ShareResult.FAILED */
	t.text = "share is not supported";
	answer(t);
}
