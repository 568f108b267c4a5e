/* Part of the stand-in for the native inference engine HAPI wraps (see engine.h).
 * Covers marginal tables and the Table calls (data, configurations, reordering, CG moments,
 * interval probabilities), entropy, mutual information, conflict, d-separation, compression,
 * approximation, the one junction tree, concurrency and separator settings, clones, knowledge bases,
 * numbered-node state values and quantiles.
 * Left plain: concurrency level, grain size and separator limits are stored and read back only (the
 * stand-in runs one clique, sequentially); a knowledge base is a header line (kind, password hash,
 * compiled flag) followed by the NET text; GenerateTable has no expression models to compute from. */
#include <math.h>
#include <stdlib.h>
#include <string.h>
#include "engine.h"

int h_domain_compile(h_domain *d);  /* core.c entry points */
int h_domain_triangulate_with_order(h_domain *d, void **order);

static int count(void **l) { int n = 0; while (l && l[n]) n++; return n; }

static int index_of(h_node **v, int n, h_node *x) {
  for (int i = 0; i < n; i++) if (v[i] == x) return i;
  return -1;
}

/* Posterior (sum) marginal over nodes of the joint, normalized: what entropy, mutual information
 * and quantiles read, whatever the equilibrium. */
static void sum_marginal(h_domain *d, int n, h_node **nodes, double *out, size_t size) {
  double s = 0;
  memset(out, 0, size * sizeof *out);
  for (size_t c = 0; c < d->jsize; c++) {
    size_t r = 0;
    for (int i = 0; i < n; i++) r = r * nodes[i]->nstates + cfg_state(d, c, nodes[i]->disc_index);
    out[r] += d->post[c];
    s += d->post[c];
  }
  if (s > 0) for (size_t i = 0; i < size; i++) out[i] /= s;
}

static int in_dom(h_domain *d, void **l) {
  for (int i = 0; l && l[i]; i++) if (((h_node *)l[i])->dom != d) return 0;
  return 1;
}

/* ---- marginal tables ---- */

/* Mean and covariance of the continuous nodes per row: moments of the posterior mixture over the
 * joint configurations of that row. Given all discrete nodes the continuous ones are independent. */
static void cg_fill(h_domain *d, h_table *t) {
  int k = t->ncont;
  size_t *cfg = h_alloc((t->n + 1) * sizeof *cfg);
  double *w = h_alloc(t->size * sizeof *w), *m = h_alloc(k * sizeof *m), *v = h_alloc(k * sizeof *v);
  for (size_t c = 0; c < d->jsize; c++) {
    double p = d->post[c];
    if (p <= 0) continue;
    for (int i = 0; i < t->n; i++) cfg[i] = cfg_state(d, c, t->nodes[i]->disc_index);
    size_t r = tbl_index(t, cfg);
    w[r] += p;
    for (int j = 0; j < k; j++) node_cg_moments(t->cont[j], c, &m[j], &v[j]);
    for (int j = 0; j < k; j++) {
      t->mean[r * k + j] += p * m[j];
      for (int l = 0; l < k; l++) t->cov[(r * k + j) * k + l] += p * (m[j] * m[l] + (j == l ? v[j] : 0));
    }
  }
  for (size_t r = 0; r < t->size; r++) {
    if (w[r] <= 0) continue;
    for (int j = 0; j < k; j++) t->mean[r * k + j] /= w[r];
    for (int j = 0; j < k; j++)
      for (int l = 0; l < k; l++)
        t->cov[(r * k + j) * k + l] = t->cov[(r * k + j) * k + l] / w[r] - t->mean[r * k + j] * t->mean[r * k + l];
  }
  free(cfg); free(w); free(m); free(v);
}

/* A table over one continuous node X keeps its exact posterior mixture per row, one component per
 * row of X's own table, so its interval probabilities come from the table whatever the domain does later. */
static void mix_fill(h_domain *d, h_table *t) {
  h_node *x = t->cont[0];
  size_t q = t->nmix = x->table->size, *cfg = h_alloc((t->n + 1) * sizeof *cfg);
  t->cov = realloc(t->cov, t->size * (1 + 3 * q) * sizeof *t->cov);
  memset(t->cov + t->size, 0, t->size * 3 * q * sizeof *t->cov);
  for (size_t c = 0; c < d->jsize; c++) {
    for (int i = 0; i < t->n; i++) cfg[i] = cfg_state(d, c, t->nodes[i]->disc_index);
    double *e = t->cov + t->size + (tbl_index(t, cfg) * q + node_parent_row(x, c)) * 3;
    e[0] += d->post[c];
    node_cg_moments(x, c, &e[1], &e[2]);
  }
  free(cfg);
}

h_table *h_domain_get_marginal(h_domain *d, void **list) {
  H_BEGIN;
  if (dom_need_compiled(d)) return NULL;
  int m = count(list), nd = 0, nc = 0;
  h_node **v = (h_node **)list, **dn = h_alloc((m + 1) * sizeof *dn), **cn = h_alloc((m + 1) * sizeof *cn);
  for (int i = 0; i < m; i++) {
    h_node *x = v[i];
    if (x->dom != d || index_of(v, i, x) >= 0) { nd = -1; break; }
    if (node_in_joint(x)) dn[nd++] = x;
    else if (x->kind == H_KIND_CONTINUOUS && x->category == H_CAT_CHANCE) cn[nc++] = x;
    else { nd = -1; break; }
  }
  h_table *t = NULL;
  if (nd < 0) h_fail(H_ERR_USAGE);
  else {
    t = tbl_new(d, nd, dn, nc, cn);
    dom_post_marginal(d, nd, dn, t->data);  /* max-marginals in max equilibrium */
    if (nc) cg_fill(d, t);
    if (nc == 1) mix_fill(d, t);
    d->tables = realloc(d->tables, (d->ntables + 1) * sizeof *d->tables);
    d->tables[d->ntables++] = t;
  }
  free(dn); free(cn);
  return t;
}

int h_table_delete(h_table *t) {
  H_BEGIN;
  h_domain *d = t->dom;
  if (t->owner) return h_fail(H_ERR_USAGE);  /* a node's tables go with the node */
  for (int i = 0; i < d->ntables; i++)
    if (d->tables[i] == t) { d->tables[i] = d->tables[--d->ntables]; break; }
  tbl_free(t);
  return 0;
}

void h_table_set_backpointer(h_table *t, int index, h_delete_cb cb) { H_BEGIN; t->bp.index = index; t->bp.cb = cb; }
int h_table_get_backpointer(h_table *t) { H_BEGIN; return t->bp.index; }
size_t h_table_get_size(h_table *t) { H_BEGIN; return t->size; }
double *h_table_get_data(h_table *t) { H_BEGIN; return t->data; }
size_t h_table_d_rank(h_table *t) { H_BEGIN; return t->n; }
size_t h_table_get_cg_size(h_table *t) { H_BEGIN; return t->size * t->ncont; }

void **h_table_get_nodes(h_table *t) {
  H_BEGIN;
  free(t->list);
  t->list = h_alloc((t->n + t->ncont + 1) * sizeof *t->list);
  for (int i = 0; i < t->n; i++) t->list[i] = t->nodes[i];
  for (int j = 0; j < t->ncont; j++) t->list[t->n + j] = t->cont[j];
  return t->list;
}

/* Data written through the pointer: only a node's own table feeds the joint. */
void _h_table_touch(h_table *t) {
  H_BEGIN;
  if (t->owner && t->owner->table == t) dom_invalidate(t->dom);
}

size_t h_table_get_index_from_configuration(h_table *t, const size_t *cfg) {
  H_BEGIN;
  for (int i = 0; i < t->n; i++)
    if (cfg[i] >= (size_t)t->nodes[i]->nstates) { h_fail(H_ERR_USAGE); return (size_t)-1; }
  return tbl_index(t, cfg);
}

int h_table_get_configuration_from_index(h_table *t, size_t *cfg, size_t index) {
  H_BEGIN;
  if (index >= t->size) return h_fail(H_ERR_USAGE);
  tbl_config(t, index, cfg);
  return 0;
}

/* Rearranges t to the discrete order nd (a permutation of t->nodes) and the continuous order nc
 * (NULL: unchanged); data, means and covariances follow. */
static void permute(h_table *t, h_node **nd, h_node **nc) {
  int n = t->n, k = t->ncont;
  size_t *oc = h_alloc((n + 1) * sizeof *oc), *stride = h_alloc((n + 1) * sizeof *stride);
  int *pos = h_alloc((n + 1) * sizeof *pos), *cp = h_alloc((k + 1) * sizeof *cp);
  for (int i = 0; i < n; i++) pos[i] = index_of(t->nodes, n, nd[i]);
  for (int j = 0; j < k; j++) cp[j] = nc ? index_of(t->cont, k, nc[j]) : j;
  for (int i = n - 1, s = 1; i >= 0; s *= nd[i]->nstates, i--) stride[i] = s;
  double *data = h_alloc(t->size * sizeof *data);
  double *mean = h_alloc((t->size * k + 1) * sizeof *mean), *cov = h_alloc((t->size * k * k + 1) * sizeof *cov);
  size_t q3 = 3 * t->nmix;
  double *mix = h_alloc((t->size * q3 + 1) * sizeof *mix);
  for (size_t o = 0; o < t->size; o++) {
    size_t r = 0;
    tbl_config(t, o, oc);
    for (int i = 0; i < n; i++) r += oc[pos[i]] * stride[i];
    data[r] = t->data[o];
    for (int j = 0; j < k; j++) {
      mean[r * k + j] = t->mean[o * k + cp[j]];
      for (int l = 0; l < k; l++) cov[(r * k + j) * k + l] = t->cov[(o * k + cp[j]) * k + cp[l]];
    }
    if (q3) memcpy(mix + r * q3, t->cov + t->size + o * q3, q3 * sizeof *mix);
  }
  if (q3) memcpy(t->cov + t->size, mix, t->size * q3 * sizeof *mix);
  memcpy(t->data, data, t->size * sizeof *data);
  if (k) {
    memcpy(t->mean, mean, t->size * k * sizeof *mean);
    memcpy(t->cov, cov, t->size * k * k * sizeof *cov);
    if (nc) memcpy(t->cont, nc, k * sizeof *nc);
  }
  memcpy(t->nodes, nd, n * sizeof *nd);
  free(oc); free(stride); free(pos); free(cp); free(data); free(mean); free(cov); free(mix);
}

/* A node's tables keep the shape (parents..., node) the rest of the stand-in relies on: reordering
 * one of them reorders the node's parents and all its tables alike; the node itself stays last. */
static int reorder_owned(h_node *o, h_node **nd, int n) {
  h_node **par = h_alloc((o->npar + 1) * sizeof *par), **ord = h_alloc((o->npar + 2) * sizeof *ord);
  int np = 0;
  for (int i = 0; i < n; i++) if (nd[i] != o) par[np++] = nd[i];
  int ok = np == o->npar && (index_of(nd, n, o) < 0 || nd[n - 1] == o);
  if (ok) {
    h_table *ts[3] = { o->table, o->experience, o->fading };
    for (int i = 0; i < 3; i++) {
      if (!ts[i]) continue;
      memcpy(ord, par, np * sizeof *par);
      ord[np] = o;
      permute(ts[i], ord, NULL);
    }
    memcpy(o->parents, par, np * sizeof *par);
    dom_invalidate(o->dom);
  }
  free(par); free(ord);
  return ok ? 0 : h_fail(H_ERR_USAGE);
}

int h_table_reorder_nodes(h_table *t, void **order) {
  H_BEGIN;
  h_node **v = (h_node **)order;
  int m = count(order), a = 0, b = 0, st = 0;
  if (m != t->n + t->ncont) return h_fail(H_ERR_USAGE);
  h_node **nd = h_alloc((t->n + 1) * sizeof *nd), **nc = h_alloc((t->ncont + 1) * sizeof *nc);
  for (int i = 0; i < m && !st; i++) {
    if (index_of(v, i, v[i]) >= 0) st = H_ERR_USAGE;
    else if (index_of(t->nodes, t->n, v[i]) >= 0) nd[a++] = v[i];
    else if (index_of(t->cont, t->ncont, v[i]) >= 0) nc[b++] = v[i];
    else st = H_ERR_USAGE;
  }
  if (st) h_fail(st);
  else if (t->owner) st = reorder_owned(t->owner, nd, t->n);
  else permute(t, nd, nc);
  free(nd); free(nc);
  return st;
}

static int cont_index(h_table *t, size_t row, h_node *x) {
  int j = index_of(t->cont, t->ncont, x);
  if (j < 0 || row >= t->size) h_fail(H_ERR_USAGE);
  return row < t->size ? j : -1;
}

double h_table_get_mean(h_table *t, size_t row, h_node *x) {
  H_BEGIN;
  int j = cont_index(t, row, x);
  return j < 0 ? -1 : t->mean[row * t->ncont + j];
}

double h_table_get_covariance(h_table *t, size_t row, h_node *x, h_node *y) {
  H_BEGIN;
  int j = cont_index(t, row, x), l = j < 0 ? -1 : cont_index(t, row, y);
  return l < 0 ? -1 : t->cov[(row * t->ncont + j) * t->ncont + l];
}

double h_table_get_variance(h_table *t, size_t row, h_node *x) {
  H_BEGIN;
  return h_table_get_covariance(t, row, x, x);
}

static double normal_cdf(double x, double m, double v) {
  if (v <= 0) return x >= m ? 1 : 0;
  return 0.5 * erfc(-(x - m) / sqrt(2 * v));
}

/* One continuous node: its exact posterior mixture as kept when the table was made, each row's
 * components weighted by the table's own probability of that row (mean and cov hold only the
 * moment-matched normal). */
double h_table_compute_probability_of_interval(h_table *t, double x, double y) {
  H_BEGIN;
  if (t->ncont != 1 || !t->nmix || x > y) return h_fail_d(H_ERR_USAGE);
  double p = 0, w = 0, *e = t->cov + t->size;
  for (size_t r = 0; r < t->size; r++) {
    double pr = 0, wr = 0;
    for (size_t j = 0; j < t->nmix; j++, e += 3) {
      wr += e[0];
      pr += e[0] * (normal_cdf(y, e[1], e[2]) - (e[2] <= 0 && x == e[1] ? 0 : normal_cdf(x, e[1], e[2])));
    }
    if (wr > 0) { p += t->data[r] * pr / wr; w += t->data[r]; }
  }
  return w > 0 ? p / w : h_fail_d(H_ERR_USAGE);
}

/* ---- information measures ---- */

static int need_joint_node(h_node *n) {
  if (!node_in_joint(n)) return h_fail(H_ERR_USAGE);
  return dom_need_compiled(n->dom);
}

double h_node_get_entropy(h_node *n) {
  H_BEGIN;
  if (need_joint_node(n)) return -1;
  double *p = h_alloc(n->nstates * sizeof *p), h = 0;
  sum_marginal(n->dom, 1, &n, p, n->nstates);
  for (int s = 0; s < n->nstates; s++) if (p[s] > 0) h -= p[s] * log(p[s]);
  free(p);
  return h;
}

double h_node_get_mutual_information(h_node *n, h_node *o) {
  H_BEGIN;
  if (need_joint_node(n) || need_joint_node(o)) return -1;
  if (o->dom != n->dom) return h_fail_d(H_ERR_USAGE);
  if (o == n) return h_node_get_entropy(n);
  int a = n->nstates, b = o->nstates;
  h_node *pair[2] = { n, o };
  double *p = h_alloc(a * b * sizeof *p), *pa = h_alloc(a * sizeof *pa), *pb = h_alloc(b * sizeof *pb), mi = 0;
  sum_marginal(n->dom, 2, pair, p, a * b);
  for (int i = 0; i < a; i++)
    for (int j = 0; j < b; j++) { pa[i] += p[i * b + j]; pb[j] += p[i * b + j]; }
  for (int i = 0; i < a; i++)
    for (int j = 0; j < b; j++)
      if (p[i * b + j] > 0) mi += p[i * b + j] * log(p[i * b + j] / (pa[i] * pb[j]));
  free(p); free(pa); free(pb);
  return mi > 0 ? mi : 0;  /* rounding may leave an independent pair slightly below 0 */
}

static int has_finding(h_node *x) {
  for (int s = 0; x->prop_finding && s < x->nstates; s++) if (x->prop_finding[s] != 1) return 1;
  return 0;
}

/* log(prod_i P(e_i) / P(e)) over the propagated discrete findings, P(e_i) from the prior joint.
 * Positive when the findings conflict, negative when they support each other (the wrapper takes a
 * negative result for an error). Continuous findings are left out. */
double h_domain_get_conflict(h_domain *d) {
  H_BEGIN;
  if (dom_need_compiled(d)) return -1;
  double tot = 0, pe = 0, c = 0;
  int any = 0;
  for (size_t cfg = 0; cfg < d->jsize; cfg++) {
    double p = d->joint[cfg];
    tot += p;
    for (int i = 0; i < d->ndisc; i++)
      if (d->disc[i]->prop_finding) p *= d->disc[i]->prop_finding[cfg_state(d, cfg, i)];
    pe += p;
  }
  for (int i = 0; i < d->ndisc; i++) {
    h_node *x = d->disc[i];
    if (!has_finding(x)) continue;
    double pi = 0;
    for (size_t cfg = 0; cfg < d->jsize; cfg++) pi += d->joint[cfg] * x->prop_finding[cfg_state(d, cfg, i)];
    c += log(pi / tot);
    any = 1;
  }
  if (!any) return 0;
  if (pe <= 0) return h_fail_d(H_ERR_INVALID_EVIDENCE);
  return c - log(pe / tot);
}

static void **dsep_list(h_domain *d, void **src, void **hard, void **soft, int connected) {
  H_BEGIN;
  int *con = h_alloc((d->nnodes + 1) * sizeof *con), k = 0;
  h_node **out = h_alloc((d->nnodes + 1) * sizeof *out);
  void **l = NULL;
  if (!in_dom(d, src) || !in_dom(d, hard) || !in_dom(d, soft)) h_fail(H_ERR_USAGE);
  else if (!dom_dsep(d, count(src), (h_node **)src, count(hard), (h_node **)hard, count(soft), (h_node **)soft, con)) {
    for (int i = 0; i < d->nnodes; i++) if (!con[i] == !connected) out[k++] = d->nodes[i];
    l = list_out(d, out, k);
  }
  free(con); free(out);
  return l;
}

void **h_domain_get_d_connected_nodes(h_domain *d, void **src, void **hard, void **soft) {
  return dsep_list(d, src, hard, soft, 1);
}

void **h_domain_get_d_separated_nodes(h_domain *d, void **src, void **hard, void **soft) {
  return dsep_list(d, src, hard, soft, 0);
}

/* ---- compile options ---- */

double h_domain_compress(h_domain *d) {
  H_BEGIN;
  if (dom_need_compiled(d)) return -1;
  size_t nz = 0;
  for (size_t c = 0; c < d->jsize; c++) nz += d->joint[c] != 0;
  d->compressed = 1;
  return (double)d->jsize / (nz ? nz : 1);
}

int h_domain_is_compressed(h_domain *d) { H_BEGIN; return d->compiled && d->compressed; }

typedef struct { double v; size_t i; } entry;
static int by_value(const void *a, const void *b) {
  double x = ((const entry *)a)->v, y = ((const entry *)b)->v;
  return (x > y) - (x < y);
}

/* Zeroes the smallest joint entries whose mass together stays within epsilon, keeping at least the
 * most probable one, renormalizes the rest and propagates the current findings on the result. */
double h_domain_approximate(h_domain *d, double eps) {
  H_BEGIN;
  if (eps <= 0) return h_fail_d(H_ERR_USAGE);
  if (dom_need_compiled(d)) return -1;
  entry *e = h_alloc((d->jsize + 1) * sizeof *e);
  double tot = 0, cut = 0;
  for (size_t c = 0; c < d->jsize; c++) { e[c].v = d->joint[c]; e[c].i = c; tot += e[c].v; }
  qsort(e, d->jsize, sizeof *e, by_value);
  for (size_t c = 0; c + 1 < d->jsize && cut + e[c].v <= eps * tot; c++) { cut += e[c].v; d->joint[e[c].i] = 0; }
  free(e);
  for (size_t c = 0; c < d->jsize; c++) d->joint[c] *= tot / (tot - cut);
  d->approx_constant = (tot - cut) / tot;
  if (dom_run(d, H_EQ_SUM, H_MODE_NORMAL)) return -1;
  return d->approx_constant;
}

double h_domain_get_approximation_constant(h_domain *d) {
  H_BEGIN;
  return d->approx_constant > 0 ? d->approx_constant : 1;  /* 1 until approximated */
}

void *h_domain_get_first_junction_tree(h_domain *d) {
  H_BEGIN;
  if (dom_need_compiled(d)) return NULL;
  return &d->jt_bp;
}

void *h_jt_get_next(void *jt) { H_BEGIN; (void)jt; return NULL; }
void h_jt_set_backpointer(void *jt, int index, h_delete_cb cb) { H_BEGIN; ((h_bp *)jt)->index = index; ((h_bp *)jt)->cb = cb; }
int h_junction_tree_get_backpointer(void *jt) { H_BEGIN; return ((h_bp *)jt)->index; }

int h_domain_set_concurrency_level(h_domain *d, size_t v) {
  H_BEGIN;
  if (!v) return h_fail(H_ERR_USAGE);
  d->concurrency = v;
  return 0;
}
long h_domain_get_concurrency_level(h_domain *d) { H_BEGIN; return d->concurrency ? (long)d->concurrency : 1; }

int h_domain_set_grain_size(h_domain *d, size_t v) {
  H_BEGIN;
  if (!v) return h_fail(H_ERR_USAGE);
  d->grain = v;
  return 0;
}
long h_domain_get_grain_size(h_domain *d) { H_BEGIN; return d->grain ? (long)d->grain : 10000; }

/* 0 means no limit. */
int h_domain_set_max_separator_size(h_domain *d, size_t v) { H_BEGIN; d->max_sep_size = v; return 0; }
long h_domain_get_max_separator_size(h_domain *d) { H_BEGIN; return (long)d->max_sep_size; }
int h_domain_set_max_number_of_separators(h_domain *d, size_t v) { H_BEGIN; d->max_sep_count = v; return 0; }
long h_domain_get_max_number_of_separators(h_domain *d) { H_BEGIN; return (long)d->max_sep_count; }

/* ---- clones and knowledge bases ---- */

static void copy_findings(h_domain *c, h_domain *d, int propagated) {
  for (int i = 0; i < d->nnodes; i++) {
    h_node *x = d->nodes[i], *y = dom_find(c, x->name);
    if (y && y->nstates == x->nstates && x->nstates)
      memcpy(y->finding, propagated ? x->prop_finding : x->finding, x->nstates * sizeof *x->finding);
  }
}

/* Through the NET text; then the same time slices, elimination order, compilation, joint (as
 * approximated), compression, propagated state and entered findings as the source. */
h_domain *h_domain_clone(h_domain *d) {
  H_BEGIN;
  char *text = net_write(d);
  h_domain *c = text ? net_parse_domain_text(text, NULL, NULL) : NULL;
  free(text);
  if (!c) return h_fail_null(h_errcode ? h_errcode : H_ERR_ERROR);
  c->tm = d->tm; c->max_sep_size = d->max_sep_size; c->max_sep_count = d->max_sep_count;
  c->concurrency = d->concurrency; c->grain = d->grain;
  c->slot = d->slot; c->nslices = d->nslices; c->window_offset = d->window_offset; c->bk = d->bk;
  for (int i = 0; i < d->nnodes; i++) {  /* time slices and the class nodes they were unfolded from */
    h_node *y = dom_find(c, d->nodes[i]->name);
    if (y) { y->slice = d->nodes[i]->slice; y->class_node = d->nodes[i]->class_node; }
  }
  int st = 0;
  if (d->triangulated) {
    void **order = h_alloc((d->norder + 1) * sizeof *order);
    for (int i = 0; i < d->norder; i++) order[i] = dom_find(c, d->order[i]->name);
    st = h_domain_triangulate_with_order(c, order);
    free(order);
  }
  if (!st && d->compiled) st = h_domain_compile(c);
  if (!st && d->compiled && c->jsize == d->jsize) {  /* the joint as approximated, and compression */
    memcpy(c->joint, d->joint, d->jsize * sizeof *d->joint);
    c->approx_constant = d->approx_constant; c->compressed = d->compressed;
  }
  if (!st && d->compiled && d->propagated && d->equilibrium != H_EQ_NONE) {
    copy_findings(c, d, 1);
    st = dom_run(c, d->equilibrium, d->mode);
  }
  if (st) { dom_free(c); return h_fail_null(st); }
  copy_findings(c, d, 0);
  return c;
}

static unsigned long long fnv1a(const char *s) {
  unsigned long long h = 1469598103934665603ULL;
  for (; s && *s; s++) { h ^= (unsigned char)*s; h *= 1099511628211ULL; }
  return h;
}

int kb_write(const char *file, const char *password, char kind, int compiled, const char *text) {
  FILE *f = file ? fopen(file, "w") : NULL;
  if (!f) return h_fail(file ? H_ERR_IO : H_ERR_USAGE);
  int bad = fprintf(f, "HKB-STANDIN %c %016llx %d\n", kind, fnv1a(password), compiled) < 0 || fputs(text, f) < 0;
  bad |= fclose(f) != 0;
  return bad ? h_fail(H_ERR_IO) : 0;
}

char *kb_read(const char *file, const char *password, char kind, int *compiled) {
  if (!file) return h_fail_null(H_ERR_USAGE);
  char *all = read_file_or_null(file), k = 0, *nl = all ? strchr(all, '\n') : NULL, *text;
  unsigned long long h = 0;
  if (!all) return h_fail_null(H_ERR_IO);
  int st = !nl || sscanf(all, "HKB-STANDIN %c %llx %d", &k, &h, compiled) != 3 ? H_ERR_BAD_KB_FORMAT
         : k != kind ? H_ERR_BAD_KB_TYPE : h != fnv1a(password) ? H_ERR_BAD_KB_PASSWORD : 0;
  text = st ? NULL : h_strdup(nl + 1);
  free(all);
  return st ? h_fail_null(st) : text;
}

int h_domain_save_as_kb(h_domain *d, const char *file, const char *password) {
  H_BEGIN;
  char *text = net_write(d);
  if (!text) return h_errcode ? h_errcode : h_fail(H_ERR_ERROR);
  int st = kb_write(file, password, 'D', d->compiled, text);
  free(text);
  return st;
}

h_domain *h_kb_load_domain(const char *file, const char *password) {
  H_BEGIN;
  int compiled = 0;
  char *text = kb_read(file, password, 'D', &compiled);
  h_domain *d = text ? net_parse_domain_text(text, NULL, NULL) : NULL;
  free(text);
  if (d && compiled && h_domain_compile(d)) { dom_free(d); d = NULL; }
  if (!d && !h_errcode) h_fail(H_ERR_BAD_KB_FORMAT);
  return d;
}

/* ---- numbered nodes ---- */

static int numbered(h_node *n, size_t s) {
  if (n->kind != H_KIND_DISCRETE || (n->subtype != H_SUB_NUMBER && n->subtype != H_SUB_INTERVAL)
      || s >= (size_t)n->nstates) return h_fail(H_ERR_USAGE);
  return 0;
}

int h_node_set_state_value(h_node *n, size_t s, double v) {
  H_BEGIN;
  if (numbered(n, s)) return h_errcode;
  n->values[s] = v;
  return 0;
}

double h_node_get_state_value(h_node *n, size_t s) {
  H_BEGIN;
  return numbered(n, s) ? -1 : n->values[s];
}

long h_node_get_state_index_from_value(h_node *n, double v) {
  H_BEGIN;
  if (numbered(n, 0)) return -1;
  for (int s = 0; s < n->nstates; s++) if (n->values[s] == v) return s;
  h_fail(H_ERR_USAGE);
  return -1;
}

/* Smallest state value whose cumulative belief (states taken by increasing value) reaches p. */
double h_node_get_quantile(h_node *n, double p) {
  H_BEGIN;
  if (numbered(n, 0) || need_joint_node(n)) return -1;
  if (p < 0 || p > 1) return h_fail_d(H_ERR_USAGE);
  int k = n->nstates, *ord = h_alloc(k * sizeof *ord);
  double *b = h_alloc(k * sizeof *b), cum = 0, q = 0;
  sum_marginal(n->dom, 1, &n, b, k);
  for (int i = 0; i < k; i++) {
    int j = i;
    for (; j > 0 && n->values[ord[j - 1]] > n->values[i]; j--) ord[j] = ord[j - 1];
    ord[j] = i;
  }
  for (int i = 0; i < k; i++) {
    q = n->values[ord[i]];
    cum += b[ord[i]];
    if (cum >= p - 1e-12) break;
  }
  free(ord); free(b);
  return q;
}

/* No expression models exist in this subset, so there is nothing to generate the table from: the
 * argument is checked and the table left as it is. */
int h_node_generate_table(h_node *n) {
  H_BEGIN;
  if (!n || !n->table || n->kind == H_KIND_CONTINUOUS) return h_fail(H_ERR_USAGE);
  return 0;
}
