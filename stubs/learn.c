/* Part of the stand-in for the native inference engine HAPI wraps (see engine.h).
 * Covers: the cases of a domain (states, counts, entering, saving and parsing them), data sets
 * (rows and columns, CSV text and files, IEM discretization, rows added as cases), EM learning of
 * the discrete chance tables with log-likelihood, AIC and BIC, experience and fading tables with
 * adaptation, structure learning (PC-style with G-squared tests, Chow-Liu trees, naive Bayes) and
 * NB fine-tuning.
 * Left plain: only discrete nodes take case data; EM enumerates the joint; CSV has no quoting;
 * the EM concurrency level is only stored. */
#include "engine.h"
#include <stdlib.h>
#include <string.h>
#include <stdarg.h>
#include <ctype.h>
#include <math.h>

int h_domain_retract_findings(h_domain *d);   /* core.c entry points */
int h_node_select_state(h_node *n, size_t s);
int h_node_enter_finding(h_node *n, size_t s, double f);
int h_domain_evidence_to_propagate(h_domain *d);

#define NB_RATE 0.05   /* NB fine-tuning defaults while unset (0) */
#define NB_LIMIT 100

/* ---------- helpers ---------- */
static int is_dchance(h_node *n) { return n && n->category == H_CAT_CHANCE && node_is_discrete(n); }
static int takes_cases(h_node *n) { return n && node_is_discrete(n) && n->category != H_CAT_UTILITY; }
static int case_ok(h_domain *d, size_t c) { return d && c < d->ncases; }
static const char *label(h_node *n, int s) { return n->states[s] ? n->states[s] : ""; }
static int label_index(h_node *n, const char *s) {
  for (int i = 0; i < n->nstates; i++) if (!strcmp(label(n, i), s)) return i;
  return -1;
}
static char *trim(char *s) {
  while (isspace((unsigned char)*s)) s++;
  char *e = s + strlen(s);
  while (e > s && isspace((unsigned char)e[-1])) *--e = 0;
  return s;
}
/* Splits s in place at each occurrence of sep (one field when sep is empty); *out is heap. */
static int split(char *s, const char *sep, char ***out) {
  size_t k = strlen(sep);
  int n = 1;
  for (char *p = s; k && (p = strstr(p, sep)); p += k) n++;
  char **f = h_alloc(sizeof(char *) * (n + 1));
  f[0] = s;
  n = 1;
  for (char *p = s; k && (p = strstr(p, sep));) { *p = 0; p += k; f[n++] = p; }
  *out = f;
  return n;
}
/* Next line of a text being cut in place: returns it (without \r\n) and advances *cur, NULL at the end. */
static char *next_line(char **cur) {
  char *l = *cur;
  if (!l) return NULL;
  char *nl = strchr(l, '\n');
  if (nl) *nl++ = 0;
  *cur = nl;
  size_t n = strlen(l);
  if (n && l[n - 1] == '\r') l[n - 1] = 0;
  return (!nl && !*l) ? NULL : l;
}
static int perr(h_error_handler_t eh, void *data, size_t line, const char *fmt, ...) {
  char msg[256];
  va_list ap;
  va_start(ap, fmt);
  vsnprintf(msg, sizeof msg, fmt, ap);
  va_end(ap);
  if (eh) eh(line, msg, data);
  return h_fail(H_ERR_PARSE);
}

/* ---------- cases ---------- */
void node_cases_resize(h_node *n, size_t ncases) {
  if (ncases > n->ncase_alloc) {
    n->case_state = realloc(n->case_state, sizeof(int) * ncases);
    for (size_t c = n->ncase_alloc; c < ncases; c++) n->case_state[c] = -1;
    n->ncase_alloc = ncases;
  }
  for (size_t c = ncases; c < n->ncase_alloc; c++) n->case_state[c] = -1;
}
static void dom_cases(h_domain *d, size_t n) {
  for (int i = 0; i < d->nnodes; i++) node_cases_resize(d->nodes[i], n);
  d->case_count = realloc(d->case_count, sizeof(double) * (n + 1));
  for (size_t c = d->ncases; c < n; c++) d->case_count[c] = 1;
  d->ncases = n;
}

long h_domain_new_case(h_domain *d) {
  H_BEGIN;
  if (!d) return h_fail(H_ERR_USAGE), -1;
  dom_cases(d, d->ncases + 1);
  return (long)d->ncases - 1;
}
int h_domain_set_number_of_cases(h_domain *d, size_t n) {
  H_BEGIN;
  if (!d) return h_fail(H_ERR_USAGE);
  dom_cases(d, n);
  return 0;
}
long h_domain_get_number_of_cases(h_domain *d) { H_BEGIN; return d ? (long)d->ncases : (h_fail(H_ERR_USAGE), -1); }
static int node_case_ok(h_node *n, size_t c) { return takes_cases(n) && case_ok(n->dom, c); }
int h_node_set_case_state(h_node *n, size_t c, size_t s) {
  H_BEGIN;
  if (!node_case_ok(n, c) || s >= (size_t)n->nstates) return h_fail(H_ERR_USAGE);
  n->case_state[c] = (int)s;
  return 0;
}
long h_node_get_case_state(h_node *n, size_t c) {
  H_BEGIN;
  if (!node_case_ok(n, c) || n->case_state[c] < 0) return h_fail(H_ERR_USAGE), -1;
  return n->case_state[c];
}
int h_node_unset_case(h_node *n, size_t c) {
  H_BEGIN;
  if (!node_case_ok(n, c)) return h_fail(H_ERR_USAGE);
  n->case_state[c] = -1;
  return 0;
}
int h_node_case_is_set(h_node *n, size_t c) {
  H_BEGIN;
  return node_case_ok(n, c) ? n->case_state[c] >= 0 : (h_fail(H_ERR_USAGE), -1);
}
int h_domain_set_case_count(h_domain *d, size_t c, double k) {
  H_BEGIN;
  if (!case_ok(d, c) || !(k >= 0) || isinf(k)) return h_fail(H_ERR_USAGE);
  d->case_count[c] = k;
  return 0;
}
double h_domain_get_case_count(h_domain *d, size_t c) {
  H_BEGIN;
  return case_ok(d, c) ? d->case_count[c] : h_fail_d(H_ERR_USAGE);
}
int h_domain_enter_case(h_domain *d, size_t c) {
  H_BEGIN;
  if (!case_ok(d, c)) return h_fail(H_ERR_USAGE);
  h_domain_retract_findings(d);
  for (int i = 0; i < d->nnodes; i++) {
    h_node *n = d->nodes[i];
    if (takes_cases(n) && n->case_state[c] >= 0) h_node_select_state(n, n->case_state[c]);
  }
  return 0;
}

/* The current findings, one line per node with evidence: `Name: label` for a selected state, else
 * `Name: (f0 f1 ...)` for a likelihood. */
int h_domain_save_case(h_domain *d, const char *file) {
  H_BEGIN;
  if (!d || !file) return h_fail(H_ERR_USAGE);
  FILE *f = fopen(file, "w");
  if (!f) return h_fail(H_ERR_IO);
  for (int i = 0; i < d->nnodes; i++) {
    h_node *n = d->nodes[i];
    if (!takes_cases(n)) continue;
    int k = -1, nz = 0, none = 1;
    for (int s = 0; s < n->nstates; s++) {
      if (n->finding[s] != 1) none = 0;
      if (n->finding[s] != 0) { nz++; k = s; }
    }
    if (none) continue;
    if (nz == 1 && n->finding[k] == 1) { fprintf(f, "%s: %s\n", n->name, label(n, k)); continue; }
    fprintf(f, "%s: (", n->name);
    for (int s = 0; s < n->nstates; s++) fprintf(f, "%s%.17g", s ? " " : "", n->finding[s]);
    fputs(")\n", f);
  }
  return fclose(f) ? h_fail(H_ERR_IO) : 0;
}

/* Retracts the findings, then enters those of the file (the format save_case writes). */
int h_domain_parse_case(h_domain *d, const char *file, h_error_handler_t eh, void *data) {
  H_BEGIN;
  if (!d || !file) return h_fail(H_ERR_USAGE);
  char *text = read_file_or_null(file), *cur = text, *l;
  if (!text) return h_fail(H_ERR_IO);
  h_domain_retract_findings(d);
  size_t line = 0;
  int err = 0;
  while (!err && (l = next_line(&cur))) {
    line++;
    char *s = trim(l), *colon = strchr(s, ':');
    if (!*s) continue;
    h_node *n = colon ? (*colon = 0, dom_find(d, trim(s))) : NULL;
    if (!takes_cases(n)) { err = perr(eh, data, line, "no discrete node '%s'", trim(s)); break; }
    char *v = trim(colon + 1);
    if (*v != '(') {
      int k = label_index(n, v);
      if (k < 0) err = perr(eh, data, line, "'%s' is no state of '%s'", v, n->name);
      else h_node_select_state(n, k);
      continue;
    }
    double *fv = h_alloc(sizeof(double) * (n->nstates + 1));
    char *p = v + 1, *e;
    int k = 0;
    for (; k <= n->nstates; k++, p = e) {
      double x = strtod(p, &e);
      if (e == p) break;
      fv[k < n->nstates ? k : 0] = x;
    }
    if (k != n->nstates || strcmp(trim(p), ")")) err = perr(eh, data, line, "bad likelihood of '%s'", n->name);
    for (int s = 0; !err && s < k; s++)
      if (h_node_enter_finding(n, s, fv[s])) err = perr(eh, data, line, "bad likelihood of '%s'", n->name);
    free(fv);
  }
  free(text);
  return err ? h_fail(H_ERR_PARSE) : 0;
}

/* Header of node names (a first column `#` when counts are asked), then one row per case of state
 * labels or the missing-data marker, fields joined by sep. */
int h_domain_save_cases(h_domain *d, const char *file, void **nodes, long *cases, int counts,
                        const char *sep, const char *miss) {
  H_BEGIN;
  if (!d || !file || !nodes || !sep) return h_fail(H_ERR_USAGE);
  h_node **v;
  int k = list_in(nodes, &v);
  size_t nc = d->ncases;
  for (int i = 0; i < k; i++) if (v[i]->dom != d || !takes_cases(v[i])) { free(v); return h_fail(H_ERR_USAGE); }
  if (cases) {
    for (nc = 0; cases[nc] != -1; nc++)
      if (cases[nc] < 0 || (size_t)cases[nc] >= d->ncases) { free(v); return h_fail(H_ERR_USAGE); }
  }
  FILE *f = fopen(file, "w");
  if (!f) { free(v); return h_fail(H_ERR_IO); }
  if (counts) fputc('#', f);
  for (int i = 0; i < k; i++) fprintf(f, "%s%s", i || counts ? sep : "", v[i]->name);
  fputc('\n', f);
  for (size_t j = 0; j < nc; j++) {
    size_t c = cases ? (size_t)cases[j] : j;
    if (counts) fprintf(f, "%.15g", d->case_count[c]);
    for (int i = 0; i < k; i++) {
      int s = v[i]->case_state[c];
      fprintf(f, "%s%s", i || counts ? sep : "", s >= 0 ? label(v[i], s) : miss ? miss : "");
    }
    fputc('\n', f);
  }
  free(v);
  return fclose(f) ? h_fail(H_ERR_IO) : 0;
}

static int tok_char(int c) { return isalnum(c) || c == '_' || c == '#' || c == '.'; }

/* Appends the cases of a file as save_cases writes it. The separator is what follows the first
 * header name; a field that is empty, or equal to the first field found that is no state label
 * (taken as the missing-data marker), is missing. On an error no case is added. */
int h_domain_parse_cases(h_domain *d, const char *file, h_error_handler_t eh, void *data) {
  H_BEGIN;
  if (!d || !file) return h_fail(H_ERR_USAGE);
  char *text = read_file_or_null(file), *cur = text, *l, sep[32] = "", *miss = NULL, **f;
  if (!text) return h_fail(H_ERR_IO);
  size_t old = d->ncases, line = 0;
  int err = 0, k = 0, cnt = -1;
  h_node **v = NULL;
  while (!err && (l = next_line(&cur))) {
    if (++line == 1) {
      char *p = l, *q;
      while (*p && tok_char((unsigned char)*p)) p++;
      for (q = p; *q && !tok_char((unsigned char)*q); q++);
      if (*q && q - p < (long)sizeof sep) memcpy(sep, p, q - p);
      k = split(l, sep, &f);
      v = h_alloc(sizeof(h_node *) * (k + 1));
      for (int i = 0; i < k && !err; i++) {
        char *t = trim(f[i]);
        if (!strcmp(t, "#")) cnt = i;
        else if (!takes_cases(v[i] = dom_find(d, t))) err = perr(eh, data, line, "no discrete node '%s'", t);
      }
      free(f);
      continue;
    }
    if (k > 1 && strspn(l, " \t") == strlen(l)) continue;
    int m = split(l, sep, &f);
    if (m != k) err = perr(eh, data, line, "%d fields where the header has %d", m, k);
    size_t c = d->ncases;
    if (!err) dom_cases(d, c + 1);
    for (int i = 0; i < k && !err; i++) {
      char *t = trim(f[i]), *e;
      if (i == cnt) {
        double x = strtod(t, &e);
        if (e == t || *e || !(x >= 0)) err = perr(eh, data, line, "bad case count '%s'", t);
        else d->case_count[c] = x;
      } else if (*t && !(miss && !strcmp(t, miss))) {
        int s = label_index(v[i], t);
        if (s >= 0) v[i]->case_state[c] = s;
        else if (!miss) miss = h_strdup(t);
        else err = perr(eh, data, line, "'%s' is no state of '%s'", t, v[i]->name);
      }
    }
    free(f);
  }
  if (err) dom_cases(d, old);
  free(text); free(v); free(miss);
  return err ? h_fail(H_ERR_PARSE) : 0;
}

/* ---------- data sets ---------- */
h_ds *h_new_data_set(void) {
  H_BEGIN;
  h_ds *ds = h_alloc(sizeof *ds);
  bp_init(&ds->bp);
  return ds;
}
static void ds_free(h_ds *ds) {
  for (size_t r = 0; r < ds->nrows; r++) {
    for (size_t c = 0; c < ds->ncols; c++) free(ds->rows[r][c]);
    free(ds->rows[r]);
  }
  for (size_t c = 0; c < ds->ncols; c++) free(ds->names[c]);
  free(ds->rows); free(ds->names); free(ds);
}
int h_ds_delete(h_ds *ds) {
  H_BEGIN;
  if (!ds) return h_fail(H_ERR_USAGE);
  bp_release(&ds->bp);
  ds_free(ds);
  return 0;
}
void h_ds_set_backpointer(h_ds *ds, int index, h_delete_cb cb) { H_BEGIN; ds->bp.index = index; ds->bp.cb = cb; }
long h_ds_get_number_of_columns(h_ds *ds) { H_BEGIN; return ds ? (long)ds->ncols : (h_fail(H_ERR_USAGE), -1); }
long h_ds_get_number_of_rows(h_ds *ds) { H_BEGIN; return ds ? (long)ds->nrows : (h_fail(H_ERR_USAGE), -1); }

static long ds_row(h_ds *ds) {
  ds->rows = realloc(ds->rows, sizeof(char **) * (ds->nrows + 1));
  ds->rows[ds->nrows] = h_alloc(sizeof(char *) * (ds->ncols + 1));
  return (long)ds->nrows++;
}
static long ds_col(h_ds *ds, const char *name) {
  ds->names = realloc(ds->names, sizeof(char *) * (ds->ncols + 1));
  ds->names[ds->ncols] = h_strdup(name);
  for (size_t r = 0; r < ds->nrows; r++) {
    ds->rows[r] = realloc(ds->rows[r], sizeof(char *) * (ds->ncols + 1));
    ds->rows[r][ds->ncols] = NULL;
  }
  return (long)ds->ncols++;
}
long h_ds_new_row(h_ds *ds) { H_BEGIN; return ds ? ds_row(ds) : (h_fail(H_ERR_USAGE), -1); }
long h_ds_new_column(h_ds *ds, const char *name) {
  H_BEGIN;
  return ds && name ? ds_col(ds, name) : (h_fail(H_ERR_USAGE), -1);
}
/* Moves element from to position to of an array of pointers, shifting those between. */
static void move_ptr(void *a, size_t from, size_t to) {
  char *b = a, tmp[sizeof(void *)];
  size_t z = sizeof(void *);
  memcpy(tmp, b + from * z, z);
  if (from < to) memmove(b + from * z, b + (from + 1) * z, (to - from) * z);
  else memmove(b + (to + 1) * z, b + to * z, (from - to) * z);
  memcpy(b + to * z, tmp, z);
}
static void del_ptr(void *a, size_t at, size_t n) {
  char *b = a;
  memmove(b + at * sizeof(void *), b + (at + 1) * sizeof(void *), (n - at - 1) * sizeof(void *));
}
int h_ds_move_column(h_ds *ds, size_t from, size_t to) {
  H_BEGIN;
  if (!ds || from >= ds->ncols || to >= ds->ncols) return h_fail(H_ERR_USAGE);
  move_ptr(ds->names, from, to);
  for (size_t r = 0; r < ds->nrows; r++) move_ptr(ds->rows[r], from, to);
  return 0;
}
int h_ds_move_row(h_ds *ds, size_t from, size_t to) {
  H_BEGIN;
  if (!ds || from >= ds->nrows || to >= ds->nrows) return h_fail(H_ERR_USAGE);
  move_ptr(ds->rows, from, to);
  return 0;
}
int h_ds_delete_row(h_ds *ds, size_t r) {
  H_BEGIN;
  if (!ds || r >= ds->nrows) return h_fail(H_ERR_USAGE);
  for (size_t c = 0; c < ds->ncols; c++) free(ds->rows[r][c]);
  free(ds->rows[r]);
  del_ptr(ds->rows, r, ds->nrows--);
  return 0;
}
int h_ds_delete_column(h_ds *ds, size_t c) {
  H_BEGIN;
  if (!ds || c >= ds->ncols) return h_fail(H_ERR_USAGE);
  free(ds->names[c]);
  del_ptr(ds->names, c, ds->ncols);
  for (size_t r = 0; r < ds->nrows; r++) { free(ds->rows[r][c]); del_ptr(ds->rows[r], c, ds->ncols); }
  ds->ncols--;
  return 0;
}
static int item_ok(h_ds *ds, size_t r, size_t c) { return ds && r < ds->nrows && c < ds->ncols; }
int h_ds_set_data_item(h_ds *ds, size_t r, size_t c, const char *s) {
  H_BEGIN;
  if (!item_ok(ds, r, c)) return h_fail(H_ERR_USAGE);
  free(ds->rows[r][c]);
  ds->rows[r][c] = h_strdup(s);
  return 0;
}
/* NULL without an error for a missing item. */
const char *h_ds_get_data_item(h_ds *ds, size_t r, size_t c) {
  H_BEGIN;
  return item_ok(ds, r, c) ? ds->rows[r][c] : h_fail_null(H_ERR_USAGE);
}
const char *h_ds_get_column_name(h_ds *ds, size_t c) {
  H_BEGIN;
  return ds && c < ds->ncols ? ds->names[c] : h_fail_null(H_ERR_USAGE);
}
int h_ds_set_column_name(h_ds *ds, size_t c, const char *name) {
  H_BEGIN;
  if (!ds || c >= ds->ncols || !name) return h_fail(H_ERR_USAGE);
  free(ds->names[c]);
  ds->names[c] = h_strdup(name);
  return 0;
}

static void ds_write(FILE *f, h_ds *ds, int delim) {
  for (size_t c = 0; c < ds->ncols; c++) {
    if (c) fputc(delim, f);
    fputs(ds->names[c] ? ds->names[c] : "", f);
  }
  fputc('\n', f);
  for (size_t r = 0; r < ds->nrows; r++) {
    for (size_t c = 0; c < ds->ncols; c++) {
      if (c) fputc(delim, f);
      if (ds->rows[r][c]) fputs(ds->rows[r][c], f);
    }
    fputc('\n', f);
  }
}
int h_ds_save(h_ds *ds, const char *file, int delim) {
  H_BEGIN;
  if (!ds || !file) return h_fail(H_ERR_USAGE);
  FILE *f = fopen(file, "w");
  if (!f) return h_fail(H_ERR_IO);
  ds_write(f, ds, delim);
  return fclose(f) ? h_fail(H_ERR_IO) : 0;
}
char *h_ds_to_csv_string(h_ds *ds, int delim) {
  H_BEGIN;
  if (!ds) return h_fail_null(H_ERR_USAGE);
  char *buf = NULL;
  size_t len = 0;
  FILE *f = open_memstream(&buf, &len);
  if (!f) return h_fail_null(H_ERR_NO_MEMORY);
  ds_write(f, ds, delim);
  fclose(f);
  return buf;
}

/* CSV text, or the file it names: the first line holds the column names; fields are trimmed, an
 * empty one is missing, as are those a short row lacks. */
h_ds *h_csv_parse_data_set(const char *src, int delim, h_error_handler_t eh, void *data) {
  H_BEGIN;
  if (!src) return h_fail_null(H_ERR_USAGE);
  char *file = read_file_or_null(src), *text = file ? file : h_strdup(src), *cur = text, *l, **f;
  char sep[2] = { (char)delim, 0 };
  h_ds *ds = h_new_data_set();
  size_t line = 0;
  int err = 0;
  while (!err && (l = next_line(&cur))) {
    if (++line > 1 && ds->ncols > 1 && !*trim(l)) continue;
    int m = split(l, sep, &f);
    if (line == 1) for (int i = 0; i < m; i++) ds_col(ds, trim(f[i]));
    else if ((size_t)m > ds->ncols) err = perr(eh, data, line, "%d fields where the header has %zu", m, ds->ncols);
    else {
      long r = ds_row(ds);
      for (int i = 0; i < m; i++) { char *t = trim(f[i]); ds->rows[r][i] = *t ? h_strdup(t) : NULL; }
    }
    free(f);
  }
  free(text);
  if (err) { ds_free(ds); return h_fail_null(H_ERR_PARSE); }
  return ds;
}

/* ---------- IEM discretization (Fayyad-Irani) ---------- */
typedef struct { double v; int c; } iem_pt;
static int iem_cmp(const void *a, const void *b) {
  double x = ((const iem_pt *)a)->v, y = ((const iem_pt *)b)->v;
  return (x > y) - (x < y);
}
static double entropy(const double *cnt, int k, double n, int *nonzero) {
  double e = 0;
  int nz = 0;
  for (int i = 0; i < k; i++) if (cnt[i] > 0) { double p = cnt[i] / n; e -= p * log2(p); nz++; }
  if (nonzero) *nonzero = nz;
  return e;
}
/* Best binary cut of sorted p[0..n) (k classes), kept when the MDL rule accepts it, recursively. */
static void iem_split(iem_pt *p, int n, int k, double *cuts, size_t *nc) {
  if (n < 2) return;
  double *tot = h_alloc(sizeof(double) * 3 * k), *lt = tot + k, *rt = lt + k, best = INFINITY;
  int ks, k1, k2, bi = -1;
  for (int i = 0; i < n; i++) tot[p[i].c]++;
  double es = entropy(tot, k, n, &ks);
  for (int i = 1; i < n; i++) {
    lt[p[i - 1].c]++;
    if (p[i].v == p[i - 1].v) continue;
    for (int j = 0; j < k; j++) rt[j] = tot[j] - lt[j];
    double e = (i * entropy(lt, k, i, NULL) + (n - i) * entropy(rt, k, n - i, NULL)) / n;
    if (e < best) { best = e; bi = i; }
  }
  int accept = 0;
  if (bi > 0) {
    memset(lt, 0, sizeof(double) * k);
    for (int i = 0; i < bi; i++) lt[p[i].c]++;
    for (int j = 0; j < k; j++) rt[j] = tot[j] - lt[j];
    double e1 = entropy(lt, k, bi, &k1), e2 = entropy(rt, k, n - bi, &k2);
    double delta = log2(pow(3, ks) - 2) - (ks * es - k1 * e1 - k2 * e2);
    accept = es - best > (log2(n - 1) + delta) / n;
  }
  free(tot);
  if (!accept) return;
  iem_split(p, bi, k, cuts, nc);
  cuts[(*nc)++] = (p[bi - 1].v + p[bi].v) / 2;
  iem_split(p + bi, n - bi, k, cuts, nc);
}
/* Returns w+1 bounds for w intervals (malloc'd, the caller frees): the outer bounds are the least
 * and greatest value of the column, the inner ones midpoints between neighbouring values. Rows whose
 * value is missing or not a number, or whose class is missing, are left out. */
double *h_ds_compute_iem_intervals(h_ds *ds, size_t vc, size_t cc, size_t *w) {
  H_BEGIN;
  if (w) *w = 0;
  if (!ds || !w || vc >= ds->ncols || cc >= ds->ncols) return h_fail_null(H_ERR_USAGE);
  iem_pt *p = h_alloc(sizeof(iem_pt) * (ds->nrows + 1));
  const char **cls = h_alloc(sizeof(char *) * (ds->nrows + 1));
  int n = 0, k = 0;
  for (size_t r = 0; r < ds->nrows; r++) {
    char *v = ds->rows[r][vc], *c = ds->rows[r][cc], *e;
    if (!v || !c) continue;
    double x = strtod(v, &e);
    if (e == v || *e) continue;
    int j = 0;
    while (j < k && strcmp(cls[j], c)) j++;
    if (j == k) cls[k++] = c;
    p[n].v = x; p[n++].c = j;
  }
  free(cls);
  if (!n) { free(p); return h_fail_null(H_ERR_USAGE); }
  qsort(p, n, sizeof *p, iem_cmp);
  double *b = malloc(sizeof(double) * (n + 2));
  size_t nc = 0;
  iem_split(p, n, k, b + 1, &nc);
  b[0] = p[0].v;
  b[nc + 1] = p[n - 1].v;
  *w = nc + 1;
  free(p);
  return b;
}

/* Rows [first, first+count) as new cases: columns go to the discrete nodes of the same name (other
 * columns are skipped), items to states by label; an unknown label fails with usage, adding none. */
int h_domain_add_cases(h_domain *d, h_ds *ds, size_t first, size_t count) {
  H_BEGIN;
  if (!d || !ds || first > ds->nrows || count > ds->nrows - first) return h_fail(H_ERR_USAGE);
  h_node **col = h_alloc(sizeof(h_node *) * (ds->ncols + 1));
  for (size_t c = 0; c < ds->ncols; c++) {
    h_node *n = dom_find(d, ds->names[c]);
    col[c] = takes_cases(n) ? n : NULL;
  }
  for (size_t r = first; r < first + count; r++)
    for (size_t c = 0; c < ds->ncols; c++)
      if (col[c] && ds->rows[r][c] && label_index(col[c], ds->rows[r][c]) < 0) { free(col); return h_fail(H_ERR_USAGE); }
  size_t base = d->ncases;
  dom_cases(d, base + count);
  for (size_t r = first; r < first + count; r++)
    for (size_t c = 0; c < ds->ncols; c++)
      if (col[c] && ds->rows[r][c]) col[c]->case_state[base + r - first] = label_index(col[c], ds->rows[r][c]);
  free(col);
  return 0;
}

/* ---------- EM learning ---------- */
static int case_fits(h_domain *d, size_t c, size_t cfg) {
  for (int i = 0; i < d->ndisc; i++) {
    int s = d->disc[i]->case_state[c];
    if (s >= 0 && s != cfg_state(d, cfg, i)) return 0;
  }
  return 1;
}
/* E-step: expected family counts of ln[] (laid out as their tables) and the log-likelihood of the
 * cases under the joint. A case impossible under it is spread over the configurations it fits (its
 * log-likelihood is then -inf). */
static double em_estep(h_domain *d, int nl, h_node **ln, double **cnt, double *w) {
  double ll = 0;
  for (int k = 0; k < nl; k++) memset(cnt[k], 0, sizeof(double) * ln[k]->table->size);
  for (size_t c = 0; c < d->ncases; c++) {
    double cc = d->case_count[c], p = 0;
    if (!(cc > 0)) continue;
    for (size_t g = 0; g < d->jsize; g++) p += (w[g] = case_fits(d, c, g) ? d->joint[g] : 0);
    if (p > 0) ll += cc * log(p);
    else {
      for (size_t g = 0; g < d->jsize; g++) p += (w[g] = case_fits(d, c, g));
      ll = -INFINITY;
    }
    for (size_t g = 0; g < d->jsize; g++)
      if (w[g] > 0) for (int k = 0; k < nl; k++) cnt[k][node_row(ln[k], g)] += cc * w[g] / p;
  }
  return ll;
}
/* M-step: each row of counts plus prior counts normalized; a row with none keeps its distribution. */
static void em_mstep(int nl, h_node **ln, double **cnt, double **prior) {
  for (int k = 0; k < nl; k++) {
    h_table *t = ln[k]->table;
    int ns = ln[k]->nstates;
    for (size_t r = 0; r < t->size; r += ns) {
      double s = 0;
      for (int j = 0; j < ns; j++) s += cnt[k][r + j] + (prior[k] ? prior[k][r + j] : 0);
      for (int j = 0; s > 0 && j < ns; j++) t->data[r + j] = (cnt[k][r + j] + (prior[k] ? prior[k][r + j] : 0)) / s;
    }
  }
}

/* EM over all discrete chance nodes of a compiled domain, from the current tables. An experience
 * table gives prior counts (its count times the current conditional distribution) and gets the
 * expected counts added. Stops when the log-likelihood improves by no more than the tolerance (an
 * absolute difference) or at the iteration limit (0: none). Sign convention: larger is better,
 * AIC = LL - p and BIC = LL - p/2 ln N (p free parameters, N the total case count). */
int h_domain_learn_tables(h_domain *d) {
  H_BEGIN;
  if (dom_need_compiled(d) || dom_build_joint(d)) return h_errcode;
  int nl = 0;
  h_node **ln = h_alloc(sizeof(h_node *) * (d->ndisc + 1));
  for (int i = 0; i < d->ndisc; i++) if (is_dchance(d->disc[i])) ln[nl++] = d->disc[i];
  double **cnt = h_alloc(sizeof(double *) * (nl + 1)), **prior = h_alloc(sizeof(double *) * (nl + 1));
  double *w = h_alloc(sizeof(double) * (d->jsize + 1)), fp = 0, N = 0;
  for (int k = 0; k < nl; k++) {
    h_table *t = ln[k]->table, *e = ln[k]->experience;
    int ns = ln[k]->nstates;
    cnt[k] = h_alloc(sizeof(double) * t->size);
    if (e) {
      prior[k] = h_alloc(sizeof(double) * t->size);
      for (size_t i = 0; i < t->size; i++) prior[k][i] = e->data[i / ns] * t->data[i];
    }
    fp += (double)(ns - 1) * (t->size / ns);
  }
  double ll = em_estep(d, nl, ln, cnt, w), prev;
  for (size_t it = 1;; it++) {
    em_mstep(nl, ln, cnt, prior);
    dom_build_joint(d);
    prev = ll;
    ll = em_estep(d, nl, ln, cnt, w);
    if (!(ll - prev > d->ll_tolerance) || (d->max_em && it >= d->max_em)) break;
  }
  for (int k = 0; k < nl; k++) {
    h_table *e = ln[k]->experience;
    for (size_t i = 0; e && i < ln[k]->table->size; i++) e->data[i / ln[k]->nstates] += cnt[k][i];
    free(cnt[k]); free(prior[k]);
  }
  for (size_t c = 0; c < d->ncases; c++) if (d->case_count[c] > 0) N += d->case_count[c];
  d->loglik = ll;
  d->aic = ll - fp;
  d->bic = ll - (N > 0 ? fp / 2 * log(N) : 0);
  free(ln); free(cnt); free(prior); free(w);
  dom_invalidate(d);
  return 0;
}

int h_domain_set_log_likelihood_tolerance(h_domain *d, double t) {
  H_BEGIN;
  if (!d || !(t >= 0)) return h_fail(H_ERR_USAGE);
  d->ll_tolerance = t;
  return 0;
}
double h_domain_get_log_likelihood_tolerance(h_domain *d) { H_BEGIN; return d ? d->ll_tolerance : h_fail_d(H_ERR_USAGE); }
int h_domain_set_max_number_of_em_iterations(h_domain *d, size_t n) {
  H_BEGIN;
  if (!d) return h_fail(H_ERR_USAGE);
  d->max_em = n;
  return 0;
}
long h_domain_get_max_number_of_em_iterations(h_domain *d) { H_BEGIN; return d ? (long)d->max_em : (h_fail(H_ERR_USAGE), -1); }
int h_domain_set_em_concurrency_level(h_domain *d, size_t c) {
  H_BEGIN;
  if (!d || !c) return h_fail(H_ERR_USAGE);
  d->em_concurrency = c;
  return 0;
}
long h_domain_get_em_concurrency_level(h_domain *d) {
  H_BEGIN;
  return d ? (long)(d->em_concurrency ? d->em_concurrency : 1) : (h_fail(H_ERR_USAGE), -1);
}
double h_domain_get_log_likelihood(h_domain *d) { H_BEGIN; return d ? d->loglik : h_fail_d(H_ERR_USAGE); }
double h_domain_get_AIC(h_domain *d) { H_BEGIN; return d ? d->aic : h_fail_d(H_ERR_USAGE); }
double h_domain_get_BIC(h_domain *d) { H_BEGIN; return d ? d->bic : h_fail_d(H_ERR_USAGE); }

/* ---------- experience and fading tables, adaptation ---------- */
/* A table over the node's parents (the dimensions of its table but the last), owned by the node. */
static h_table *parent_table(h_node *n, double fill) {
  h_table *t = tbl_new(n->dom, n->table->n - 1, n->table->nodes, 0, NULL);
  t->owner = n;
  for (size_t i = 0; i < t->size; i++) t->data[i] = fill;
  return t;
}
int h_node_has_experience_table(h_node *n) { H_BEGIN; return n ? n->experience != NULL : (h_fail(H_ERR_USAGE), -1); }
h_table *h_node_get_experience_table(h_node *n) {
  H_BEGIN;
  if (!is_dchance(n)) return h_fail_null(H_ERR_USAGE);
  if (!n->experience) n->experience = parent_table(n, 0);
  return n->experience;
}
int h_node_has_fading_table(h_node *n) { H_BEGIN; return n ? n->fading != NULL : (h_fail(H_ERR_USAGE), -1); }
h_table *h_node_get_fading_table(h_node *n) {
  H_BEGIN;
  if (!is_dchance(n)) return h_fail_null(H_ERR_USAGE);
  if (!n->fading) n->fading = parent_table(n, 1);
  return n->fading;
}

/* For each node with an experience table: old counts (count times fading factor, times the current
 * distribution) plus the posterior family counts of the last sum propagation (propagated anew when
 * there is none or the tables or the evidence changed since); the table becomes the normalized
 * counts. */
int h_domain_adapt(h_domain *d) {
  H_BEGIN;
  if (dom_need_compiled(d)) return h_errcode;
  if ((d->equilibrium != H_EQ_SUM || d->tables_changed || h_domain_evidence_to_propagate(d)) &&
      dom_run(d, H_EQ_SUM, H_MODE_NORMAL)) return h_errcode;
  double pe = 0;
  for (size_t g = 0; g < d->jsize; g++) pe += d->post[g];
  if (!(pe > 0)) return h_fail(H_ERR_INVALID_EVIDENCE);
  for (int i = 0; i < d->ndisc; i++) {
    h_node *n = d->disc[i];
    if (!is_dchance(n) || !n->experience) continue;
    h_table *t = n->table, *e = n->experience;
    int ns = n->nstates;
    double *fam = h_alloc(sizeof(double) * t->size);
    for (size_t g = 0; g < d->jsize; g++) fam[node_row(n, g)] += d->post[g] / pe;
    for (size_t r = 0; r < e->size; r++) {
      double old = e->data[r] * (n->fading ? n->fading->data[r] : 1), add = 0, *row = t->data + r * ns;
      for (int j = 0; j < ns; j++) add += fam[r * ns + j];
      for (int j = 0; old + add > 0 && j < ns; j++) row[j] = (old * row[j] + fam[r * ns + j]) / (old + add);
      e->data[r] = old + add;
    }
    free(fam);
  }
  dom_invalidate(d);
  return 0;
}

/* ---------- structure learning ---------- */
/* Weighted counts over the cases in which all of v[0..k) are set, row-major (last fastest). */
static double *count_cases(h_domain *d, int k, h_node **v, double *tot) {
  size_t size = 1;
  for (int i = 0; i < k; i++) size *= v[i]->nstates;
  double *cnt = h_alloc(sizeof(double) * size);
  *tot = 0;
  for (size_t c = 0; c < d->ncases; c++) {
    size_t ix = 0;
    int i = 0;
    for (; i < k && v[i]->case_state[c] >= 0; i++) ix = ix * v[i]->nstates + v[i]->case_state[c];
    if (i < k || !(d->case_count[c] > 0)) continue;
    cnt[ix] += d->case_count[c];
    *tot += d->case_count[c];
  }
  return cnt;
}
/* G-squared statistic of X and Y given Z (NULL: none); G2 / (2 N) is the (conditional) mutual
 * information in nats. */
static double g2(h_domain *d, h_node *x, h_node *y, h_node *z, double *tot) {
  h_node *v[3] = { z, x, y };
  int nz = z ? z->nstates : 1, nx = x->nstates, ny = y->nstates;
  double *n = count_cases(d, z ? 3 : 2, z ? v : v + 1, tot), *mx = h_alloc(sizeof(double) * (nx + ny));
  double *my = mx + nx, g = 0;
  for (int a = 0; a < nz; a++) {
    double *b = n + (size_t)a * nx * ny, s = 0;
    memset(mx, 0, sizeof(double) * (nx + ny));
    for (int i = 0; i < nx; i++)
      for (int j = 0; j < ny; j++) { mx[i] += b[i * ny + j]; my[j] += b[i * ny + j]; s += b[i * ny + j]; }
    for (int i = 0; i < nx; i++)
      for (int j = 0; j < ny; j++)
        if (b[i * ny + j] > 0) g += 2 * b[i * ny + j] * log(b[i * ny + j] * s / (mx[i] * my[j]));
  }
  free(n); free(mx);
  return g;
}
/* Upper regularized incomplete gamma Q(a, x): series for P below a+1, else a continued fraction. */
static double gamma_q(double a, double x) {
  if (x <= 0) return 1;
  double lead = exp(-x + a * log(x) - lgamma(a));
  if (x < a + 1) {
    double t = 1 / a, s = t;
    for (int n = 1; n < 1000 && fabs(t) > fabs(s) * 1e-16; n++) { t *= x / (a + n); s += t; }
    return 1 - s * lead;
  }
  double b = x + 1 - a, c = 1e300, dd = 1 / b, h = dd;
  for (int i = 1; i < 1000; i++) {
    double an = -i * (i - a);
    b += 2;
    dd = an * dd + b; if (fabs(dd) < 1e-300) dd = 1e-300;
    c = b + an / c; if (fabs(c) < 1e-300) c = 1e-300;
    dd = 1 / dd;
    h *= dd * c;
    if (fabs(dd * c - 1) < 1e-16) break;
  }
  return lead * h;
}
/* Chi-square test of X independent of Y given Z at the significance level: p-value >= level. */
static int indep(h_domain *d, h_node *x, h_node *y, h_node *z) {
  double tot, g = g2(d, x, y, z, &tot);
  int df = (x->nstates - 1) * (y->nstates - 1) * (z ? z->nstates : 1);
  return df <= 0 || gamma_q(df / 2.0, g / 2) >= d->significance;
}
static int chance_nodes(h_domain *d, h_node *skip, h_node ***out) {
  int m = 0;
  *out = h_alloc(sizeof(h_node *) * (d->nnodes + 1));
  for (int i = 0; i < d->nnodes; i++) if (is_dchance(d->nodes[i]) && d->nodes[i] != skip) (*out)[m++] = d->nodes[i];
  return m;
}
/* Replaces the parents of n (its tables reshaped), then sets its table from the counts of the cases
 * in which its family is set; a parent row without such cases stays uniform. */
static void set_family(h_node *n, int k, h_node **p) {
  n->npar = 0;
  node_rebuild_table(n);
  for (int i = 0; i < k; i++) node_add_parent(n, p[i]);
  h_table *t = n->table;
  double tot, *c = count_cases(n->dom, t->n, t->nodes, &tot);
  for (size_t r = 0; r < t->size; r += n->nstates) {
    double s = 0;
    for (int j = 0; j < n->nstates; j++) s += c[r + j];
    for (int j = 0; s > 0 && j < n->nstates; j++) t->data[r + j] = c[r + j] / s;
  }
  free(c);
}

/* PC-style over the discrete chance nodes: an edge stays unless a G-squared test finds its ends
 * independent, marginally or given one node adjacent to either end; edges point from the earlier
 * to the later node of the node order, changed only to put the common neighbour of two non-adjacent
 * nodes, when it is not in the set that separated them, after both (a v-structure) where that makes
 * no cycle. The parents of every discrete chance node are replaced and tables set from counts.
 * The domain may be compiled or not; it is left uncompiled (its structure changed). */
int h_domain_learn_structure(h_domain *d) {
  H_BEGIN;
  if (!d) return h_fail(H_ERR_USAGE);
  h_node **v;
  int m = chance_nodes(d, NULL, &v);
  char *adj = h_alloc((size_t)m * m + 1), *into = h_alloc((size_t)m * m + 1);
  int *sep = h_alloc(sizeof(int) * ((size_t)m * m + 1)), *rank = h_alloc(sizeof(int) * (m + 1));
  for (int i = 0; i < m; i++)
    for (int j = i + 1; j < m; j++) adj[i * m + j] = adj[j * m + i] = !indep(d, v[i], v[j], NULL);
  for (int i = 0; i < m; i++)
    for (int j = i + 1; j < m; j++)
      for (int z = 0; z < m && adj[i * m + j]; z++)
        if (z != i && z != j && (adj[i * m + z] || adj[j * m + z]) && indep(d, v[i], v[j], v[z])) {
          adj[i * m + j] = adj[j * m + i] = 0;
          sep[i * m + j] = z + 1;   /* 0: separated marginally */
        }
  for (int i = 0; i < m; i++)
    for (int j = i + 1; j < m; j++)
      for (int z = 0; z < m && !adj[i * m + j]; z++)
        if (z != i && z != j && adj[i * m + z] && adj[j * m + z] && sep[i * m + j] != z + 1)
          into[i * m + z] = into[j * m + z] = 1;   /* v-structure i -> z <- j */
  /* rank (1-based): the first node in order with no unranked node pointing into it, else the first */
  for (int r = 1; r <= m; r++) {
    int b = -1, ok = 0;
    for (int j = 0; j < m && !ok; j++) {
      if (rank[j]) continue;
      ok = 1;
      for (int i = 0; i < m; i++) if (!rank[i] && into[i * m + j]) ok = 0;
      if (b < 0 || ok) b = j;
    }
    rank[b] = r;
  }
  dom_uncompile(d);
  h_node **p = h_alloc(sizeof(h_node *) * (m + 1));
  for (int j = 0; j < m; j++) {
    int k = 0;
    for (int i = 0; i < m; i++) if (adj[i * m + j] && rank[i] < rank[j]) p[k++] = v[i];
    set_family(v[j], k, p);
  }
  free(v); free(adj); free(p); free(into); free(sep); free(rank);
  return 0;
}

/* Chow-Liu: the maximum spanning tree over the discrete chance nodes other than the target, weighted
 * by mutual information from the cases (given the target when there is one), directed away from the
 * root (NULL: the first such node); the target becomes a parent of every other node. Parents are
 * replaced and tables set from counts as in learn_structure. */
int h_domain_learn_tree_structure(h_domain *d, h_node *root, h_node *target) {
  H_BEGIN;
  if (!d || (target && (!is_dchance(target) || target->dom != d)) ||
      (root && (!is_dchance(root) || root->dom != d || root == target))) return h_fail(H_ERR_USAGE);
  h_node **v;
  int m = chance_nodes(d, target, &v), r = 0;
  while (root && v[r] != root) r++;
  double *wt = h_alloc(sizeof(double) * ((size_t)m * m + 1)), *best = h_alloc(sizeof(double) * (m + 1)), tot;
  int *par = h_alloc(sizeof(int) * (m + 1)), *in = h_alloc(sizeof(int) * (m + 1));
  for (int i = 0; i < m; i++)
    for (int j = i + 1; j < m; j++) {
      double g = g2(d, v[i], v[j], target, &tot);
      wt[i * m + j] = wt[j * m + i] = tot > 0 ? g / (2 * tot) : 0;
    }
  for (int j = 0; j < m; j++) { par[j] = j == r ? -1 : r; best[j] = j == r ? 0 : wt[r * m + j]; }
  in[r] = m > 0;
  for (int step = 1; step < m; step++) {
    int b = -1;
    for (int j = 0; j < m; j++) if (!in[j] && (b < 0 || best[j] > best[b])) b = j;
    in[b] = 1;
    for (int j = 0; j < m; j++) if (!in[j] && wt[b * m + j] > best[j]) { best[j] = wt[b * m + j]; par[j] = b; }
  }
  dom_uncompile(d);
  if (target) set_family(target, 0, NULL);
  for (int j = 0; j < m; j++) {
    h_node *p[2];
    int k = 0;
    if (par[j] >= 0) p[k++] = v[par[j]];
    if (target) p[k++] = target;
    set_family(v[j], k, p);
  }
  free(v); free(wt); free(best); free(par); free(in);
  return 0;
}

/* Naive Bayes: the target without parents, the only parent of every other discrete chance node. */
int h_domain_learn_hnb_structure(h_domain *d, h_node *target) {
  H_BEGIN;
  if (!d || !is_dchance(target) || target->dom != d) return h_fail(H_ERR_USAGE);
  h_node **v;
  int m = chance_nodes(d, target, &v);
  dom_uncompile(d);
  set_family(target, 0, NULL);
  for (int i = 0; i < m; i++) set_family(v[i], 1, &target);
  free(v);
  return 0;
}

/* One pass over the cases with their target set: each is classified by P(t) prod P(x|t) over its set
 * attributes a[] (ties go to the true class). When rate > 0, for a misclassified case each set
 * attribute's row for the true class moves towards its observed state by the rate, and its row for
 * the predicted class loses that share of the observed state. Returns the misclassified count. */
static size_t nb_pass(h_domain *d, h_node *t, int na, h_node **a, double *sc, double rate) {
  size_t wrong = 0;
  for (size_t c = 0; c < d->ncases; c++) {
    int y = t->case_state[c], b = y;
    if (y < 0 || !(d->case_count[c] > 0)) continue;
    for (int s = 0; s < t->nstates; s++) {
      sc[s] = t->table->data[s];
      for (int i = 0; i < na; i++)
        if (a[i]->case_state[c] >= 0) sc[s] *= a[i]->table->data[s * a[i]->nstates + a[i]->case_state[c]];
    }
    for (int s = 0; s < t->nstates; s++) if (sc[s] > sc[b]) b = s;
    if (b == y) continue;
    wrong++;
    for (int i = 0; rate > 0 && i < na; i++) {
      int x = a[i]->case_state[c], ns = a[i]->nstates;
      if (x < 0) continue;
      double *ry = a[i]->table->data + y * ns, *rb = a[i]->table->data + b * ns, s = 0;
      for (int j = 0; j < ns; j++) ry[j] = (1 - rate) * ry[j] + rate * (j == x);
      rb[x] *= 1 - rate;
      for (int j = 0; j < ns; j++) s += rb[j];
      for (int j = 0; s > 0 && j < ns; j++) rb[j] /= s;
    }
  }
  return wrong;
}
/* The attributes are the discrete chance nodes whose one parent is the target (which has none).
 * Each iteration makes an updating pass (nb_pass) and keeps its tables only when they misclassify
 * fewer cases than before it; else they are restored and it stops. Stops also without errors or at
 * the limit. */
int h_domain_fine_tune_nb_tables(h_domain *d, h_node *t) {
  H_BEGIN;
  if (!d || !is_dchance(t) || t->dom != d || t->npar) return h_fail(H_ERR_USAGE);
  h_node **a = h_alloc(sizeof(h_node *) * (d->nnodes + 1));
  int na = 0;
  size_t tot = 0;
  for (int i = 0; i < d->nnodes; i++)
    if (is_dchance(d->nodes[i]) && d->nodes[i]->npar == 1 && d->nodes[i]->parents[0] == t) {
      a[na++] = d->nodes[i];
      tot += d->nodes[i]->table->size;
    }
  double rate = d->nb_rate > 0 ? d->nb_rate : NB_RATE, *sc = h_alloc(sizeof(double) * t->nstates);
  double *keep = h_alloc(sizeof(double) * (tot + 1));
  size_t lim = d->nb_limit ? d->nb_limit : NB_LIMIT, best = nb_pass(d, t, na, a, sc, 0);
  for (size_t it = 0; best && it < lim; it++) {
    for (int i = 0, o = 0; i < na; o += a[i++]->table->size)
      memcpy(keep + o, a[i]->table->data, sizeof(double) * a[i]->table->size);
    nb_pass(d, t, na, a, sc, rate);
    size_t wrong = nb_pass(d, t, na, a, sc, 0);
    if (wrong < best) { best = wrong; continue; }
    for (int i = 0, o = 0; i < na; o += a[i++]->table->size)
      memcpy(a[i]->table->data, keep + o, sizeof(double) * a[i]->table->size);
    break;
  }
  free(a); free(sc); free(keep);
  dom_invalidate(d);
  return 0;
}

int h_domain_set_significance_level(h_domain *d, double p) {
  H_BEGIN;
  if (!d || !(p > 0 && p < 1)) return h_fail(H_ERR_USAGE);
  d->significance = p;
  return 0;
}
double h_domain_get_significance_level(h_domain *d) { H_BEGIN; return d ? d->significance : h_fail_d(H_ERR_USAGE); }
int h_domain_set_nb_fine_tune_learning_rate(h_domain *d, double r) {
  H_BEGIN;
  if (!d || !(r > 0 && r <= 1)) return h_fail(H_ERR_USAGE);
  d->nb_rate = r;
  return 0;
}
double h_domain_get_nb_fine_tune_learning_rate(h_domain *d) {
  H_BEGIN;
  return d ? (d->nb_rate > 0 ? d->nb_rate : NB_RATE) : h_fail_d(H_ERR_USAGE);
}
int h_domain_set_nb_fine_tune_iterations_limit(h_domain *d, size_t k) {
  H_BEGIN;
  if (!d || !k) return h_fail(H_ERR_USAGE);
  d->nb_limit = k;
  return 0;
}
long h_domain_get_nb_fine_tune_iterations_limit(h_domain *d) {
  H_BEGIN;
  return d ? (long)(d->nb_limit ? d->nb_limit : NB_LIMIT) : (h_fail(H_ERR_USAGE), -1);
}
