/* Stand-in for PathCanonicalize and PathRelativePathTo of shlwapi.dll (the Windows shell path library),
   as Solnolia.Common.Contracts's JetFileUtils calls them. Built as libshlwapi.so by Solnolia.Common.Contracts's project and copied beside every
   program and test that uses Solnolia.Common.Contracts; Mono finds it for "shlwapi" / "shlwapi.dll" by name.
   Paths may use '\' or '/'; a result uses the separator its input uses. */
#include <string.h>
#include <strings.h>

#define MAX_PARTS 512

/* Splits path (in place) at '\' and '/' into parts; returns their number. */
static int split(char *path, char **parts)
{
	int n = 0;
	for (char *p = path; *p; p++)
		if (*p == '/')
			*p = '\\';
	for (char *tok = strtok(path, "\\"); tok && n < MAX_PARTS; tok = strtok(NULL, "\\"))
		parts[n++] = tok;
	return n;
}

static char separator(const char *path)
{
	return strchr(path, '/') ? '/' : '\\';
}

static void append(char *dst, const char *part, char sep)
{
	size_t len = strlen(dst);
	strcpy(dst + len, part);
	len += strlen(part);
	dst[len] = sep;
	dst[len + 1] = 0;
}

/* Removes "." and ".." parts. */
int PathCanonicalize(char *dst, const char *src)
{
	char buf[4096], *parts[MAX_PARTS], *kept[MAX_PARTS];
	char sep = separator(src);
	size_t srclen = strlen(src);
	int n, m = 0;

	strncpy(buf, src, sizeof buf - 1);
	buf[sizeof buf - 1] = 0;
	n = split(buf, parts);
	for (int i = 0; i < n; i++)
	{
		if (!strcmp(parts[i], "."))
			continue;
		if (!strcmp(parts[i], ".."))
		{
			if (m > 0)
				m--;
			continue;
		}
		kept[m++] = parts[i];
	}
	dst[0] = 0;
	if (src[0] == '/' || src[0] == '\\')
		append(dst, "", sep);
	for (int i = 0; i < m; i++)
		append(dst, kept[i], sep);
	/* keep a trailing separator only where the source had one */
	if (m > 0 && !(srclen && (src[srclen - 1] == '/' || src[srclen - 1] == '\\')))
		dst[strlen(dst) - 1] = 0;
	return 1;
}

/* The path from 'from' (a directory when attrFrom is 16, else a file in it) to 'to'; 0 when they share no part. */
int PathRelativePathTo(char *dst, const char *from, int attrFrom, const char *to, int attrTo)
{
	char a[4096], b[4096], *pa[MAX_PARTS], *pb[MAX_PARTS];
	char sep = separator(to);
	int na, nb, common = 0;

	strncpy(a, from, sizeof a - 1);
	a[sizeof a - 1] = 0;
	strncpy(b, to, sizeof b - 1);
	b[sizeof b - 1] = 0;
	na = split(a, pa);
	nb = split(b, pb);
	if (attrFrom != 16 && na > 0)
		na--;
	while (common < na && common < nb && !strcasecmp(pa[common], pb[common]))
		common++;
	if (common == 0 && !((from[0] == '/' || from[0] == '\\') && (to[0] == '/' || to[0] == '\\')))
		return 0;
	dst[0] = 0;
	if (common == na)
		append(dst, ".", sep);
	for (int i = common; i < na; i++)
		append(dst, "..", sep);
	for (int i = common; i < nb; i++)
		append(dst, pb[i], sep);
	dst[strlen(dst) - 1] = 0;
	return 1;
}
