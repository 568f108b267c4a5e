/* Part of the stand-in for the native engine HAPI wraps (see engine.h). This file covers class
 * collections, classes (parsing through net.c's class parser, lookup, delete), the unfolding of a
 * class into a domain, time-sliced (DBN) domains with their window and predictions, and learning or
 * adapting class tables from a domain made from a class.
 *
 * Naming: a domain made from a class names the nodes of an instance I as "I.<node>", nested
 * instances as "I.J.<node>". An input of an instance bound to an outer node is not copied: the outer
 * node takes its place; an unbound input is copied with its own table. A time-sliced domain of n
 * slices holds, in each slice k = 1..n, a copy "T<k>.<name>" of every node that is not a temporal
 * clone; a clone M' is copied only into slice 1 as "T1.<M' name>" (its table is the prior of M
 * before the window); in slice k > 1 the children of M' get "T<k-1>.M" as parent.
 * Predictions (ComputeDBNPredictions(n)) hold for the n time steps after the window: time t is
 * slice n_slices + 1 + t; they can be read on any slice's copy of a node.
 *
 * Plain: the window keeps the interface as a product of marginals (each slice-1 clone takes the
 * marginal of its master in the slice it replaces, given the findings of the slices moved out), as in
 * a BK approximation, also without BK; predictions push those marginals through slice 1's tables.
 * Class learning is EM with tables tied over the copies of a class node (experience and fading tables
 * are not used); fractional update skips class nodes without an experience table and fades the
 * counts as Domain.Adapt does. IJT nodes are only stored. */
#include "engine.h"
#include <stdlib.h>
#include <string.h>
#include <math.h>

int h_domain_triangulate(h_domain *d, int tm);  /* core.c */

/* ---- class collections ---- */

h_cc *h_new_class_collection(void)
{
  H_BEGIN;
  h_cc *cc = h_alloc(sizeof *cc);
  bp_init(&cc->bp);
  return cc;
}

void h_cc_set_backpointer(h_cc *cc, int index, h_delete_cb cb)
{
  H_BEGIN;
  if (cc) { cc->bp.index = index; cc->bp.cb = cb; }
}

int h_net_parse_classes(const char *s, h_cc *cc, h_get_class_t gc, h_error_handler_t eh, void *data)
{
  H_BEGIN;
  if (!s || !cc) return h_fail(H_ERR_USAGE);
  int r = net_parse_classes_into(s, cc, gc, data, eh, data);  /* reads s as a file when it is one */
  if (!r) H_BEGIN;  /* a failed nested parse the listener swallowed leaves no error */
  else if (h_errcode == H_ERR_NONE) h_fail(H_ERR_PARSE);
  return r;
}

h_domain *h_cc_get_class_by_name(h_cc *cc, const char *name)
{
  H_BEGIN;
  if (!cc || !name) return h_fail_null(H_ERR_USAGE);
  for (int i = 0; i < cc->nclasses; i++)
    if (cc->classes[i]->name && !strcmp(cc->classes[i]->name, name)) return cc->classes[i];
  return NULL;
}

/* The classes domains were made from, by slot (h_domain.slot; slot 0 unused). A slot is emptied when
 * its class, or a class it holds instances of, is deleted: the domains made from it have no class. */
static h_domain **made; static size_t nmade;

static int need_class(h_domain *d) { return d && d->slot && made[d->slot] ? 0 : h_fail(H_ERR_USAGE); }

static void forget(h_cc *cc, h_domain *c)
{
  if (c->slot) made[c->slot] = NULL;
  c->slot = 0;
  for (int i = 0; cc && i < cc->nclasses; i++)
    for (int j = 0; j < cc->classes[i]->nnodes; j++)
      if (cc->classes[i]->nodes[j]->instance_of == c) { forget(cc, cc->classes[i]); break; }
}

/* Removes the class from its collection with the instances other classes hold of it. */
int h_class_delete(h_domain *c)
{
  H_BEGIN;
  if (!c || !c->is_class) return h_fail(H_ERR_USAGE);
  h_cc *cc = c->cc;
  forget(cc, c);
  for (int i = 0; cc && i < cc->nclasses; i++) {
    if (cc->classes[i] == c) {
      memmove(cc->classes + i, cc->classes + i + 1, (cc->nclasses - i - 1) * sizeof *cc->classes);
      cc->nclasses--; i--; continue;
    }
    h_domain *k = cc->classes[i];
    for (int j = k->nnodes - 1; j >= 0; j--)
      if (k->nodes[j]->instance_of == c) node_free(k->nodes[j]);
  }
  dom_free(c);
  return 0;
}

/* ---- unfolding ---- */

static int idx(h_domain *d, h_node *n)
{
  for (int i = 0; i < d->nnodes; i++) if (d->nodes[i] == n) return i;
  return -1;
}

static h_node *copy_node(h_domain *d, h_node *s, const char *name)
{
  h_node *x = node_new(d, s->category, s->kind, s->subtype);
  free(x->name); x->name = h_strdup(name);
  if (s->label) { free(x->label); x->label = h_strdup(s->label); }
  x->x = s->x; x->y = s->y;
  if (node_is_discrete(s)) {
    node_set_states(x, s->nstates);
    for (int i = 0; i < s->nstates; i++) {
      if (s->states && s->states[i]) { free(x->states[i]); x->states[i] = h_strdup(s->states[i]); }
      if (s->values && x->values) x->values[i] = s->values[i];
    }
  }
  x->class_node = s->class_node ? s->class_node : s;
  return x;
}

static void copy_table(h_node *x, h_node *s)
{
  h_table *a = x->table, *b = s->table;
  if (!a || !b || a->size != b->size) return;
  memcpy(a->data, b->data, a->size * sizeof *a->data);
  if (a->mean && b->mean && a->ncont == b->ncont) {
    memcpy(a->mean, b->mean, a->size * a->ncont * sizeof *a->mean);
    memcpy(a->cov, b->cov, a->size * a->ncont * a->ncont * sizeof *a->cov);
  }
}

/* Copies class c into d with names prefix+name; pre[i], when set, is the domain node bound to the
 * input c->nodes[i]. Instances are unfolded recursively with their bindings. */
static int unfold(h_domain *d, h_domain *c, const char *prefix, h_node **pre)
{
  int n = c->nnodes, i, j, r = 0;
  h_node **map = h_alloc((n + 1) * sizeof *map);
  char *name;
  for (i = 0; i < n; i++) {
    h_node *s = c->nodes[i];
    if (s->category == H_CAT_INSTANCE) continue;
    if (pre && pre[i]) { map[i] = pre[i]; continue; }
    name = h_alloc(strlen(prefix) + strlen(s->name) + 1);
    sprintf(name, "%s%s", prefix, s->name);
    map[i] = copy_node(d, s, name);
    free(name);
  }
  for (i = 0; i < n; i++) {
    h_node *s = c->nodes[i], *x = map[i], *m = s->temporal_master;
    if (!x || (pre && pre[i])) continue;
    for (j = 0; j < s->npar; j++) node_add_parent(x, map[idx(c, s->parents[j])]);
    copy_table(x, s);
    if (m) x->temporal_master = map[idx(c, m)];
  }
  for (i = 0; i < n && !r; i++) {
    h_node *s = c->nodes[i];
    h_domain *k = s->instance_of;
    if (s->category != H_CAT_INSTANCE) continue;
    if (!k) { r = h_fail(H_ERR_USAGE); break; }
    h_node **b = h_alloc((k->nnodes + 1) * sizeof *b);
    for (j = 0; j < s->nbind; j++) {
      h_node *in = dom_find(k, s->bind_input[j]), *out = dom_find(c, s->bind_node[j]);
      if (in && out) b[idx(k, in)] = map[idx(c, out)];
    }
    name = h_alloc(strlen(prefix) + strlen(s->name) + 2);
    sprintf(name, "%s%s.", prefix, s->name);
    r = unfold(d, k, name, b);
    free(name); free(b);
  }
  free(map);
  return r;
}

static h_domain *flat(h_domain *c)
{
  h_domain *d = dom_new(0);
  if (unfold(d, c, "", NULL)) { dom_free(d); return NULL; }
  if (!c->slot) { made = realloc(made, (++nmade + 1) * sizeof *made); made[c->slot = nmade] = c; }
  d->slot = c->slot;
  return d;
}

h_domain *h_class_create_domain(h_domain *c)
{
  H_BEGIN;
  if (!c || !c->is_class) return h_fail_null(H_ERR_USAGE);
  return flat(c);
}

h_domain *h_class_create_dbn_domain(h_domain *c, size_t n)
{
  H_BEGIN;
  if (!c || !c->is_class || !n) return h_fail_null(H_ERR_USAGE);
  h_domain *f = flat(c);
  if (!f) return NULL;
  h_domain *d = dom_new(0);
  int m = f->nnodes, i, j;
  h_node **prev = h_alloc((m + 1) * sizeof *prev), **cur = h_alloc((m + 1) * sizeof *cur), **t;
  char name[1024];
  for (size_t k = 1; k <= n; k++) {
    for (i = 0; i < m; i++) {
      h_node *s = f->nodes[i];
      if (s->temporal_master && k > 1) { cur[i] = prev[idx(f, s->temporal_master)]; continue; }
      snprintf(name, sizeof name, "T%zu.%s", k, s->name);
      cur[i] = copy_node(d, s, name);
      cur[i]->slice = (int)k;
    }
    for (i = 0; i < m; i++) {
      h_node *s = f->nodes[i], *x = cur[i];
      if (x->slice != (int)k) continue;
      for (j = 0; j < s->npar; j++) node_add_parent(x, cur[idx(f, s->parents[j])]);
      copy_table(x, s);
      if (s->temporal_master) x->temporal_master = cur[idx(f, s->temporal_master)];
    }
    t = prev; prev = cur; cur = t;
  }
  free(prev); free(cur);
  dom_free(f);
  d->slot = c->slot; d->nslices = n; d->window_offset = 0;
  return d;
}

/* ---- time-sliced domains ---- */

static int need_dbn(h_domain *d) { return d && d->nslices ? 0 : h_fail(H_ERR_USAGE); }

static int triangulate_dbn(h_domain *d, int tm, int bk)
{
  if (need_dbn(d)) return h_errcode;
  int r = h_domain_triangulate(d, tm);
  if (!r) d->bk = bk;
  return r;
}

int h_domain_triangulate_dbn(h_domain *d, int tm) { H_BEGIN; return triangulate_dbn(d, tm, 0); }
int h_domain_triangulate_dbn_for_bk(h_domain *d, int tm) { H_BEGIN; return triangulate_dbn(d, tm, 1); }

int h_domain_is_triangulated_for_bk(h_domain *d)
{
  H_BEGIN;
  if (!d) return h_fail(H_ERR_USAGE), -1;
  return d->nslices && d->bk && (d->triangulated || d->compiled);
}

int h_domain_set_ijt_nodes(h_domain *d, void **nodes)
{
  H_BEGIN;
  if (need_dbn(d)) return h_errcode;
  if (d->compiled || !nodes) return h_fail(H_ERR_USAGE);
  int n = 0;
  while (nodes[n]) if (((h_node *)nodes[n++])->dom != d) return h_fail(H_ERR_USAGE);
  free(d->ijt);
  d->ijt = h_alloc((n + 1) * sizeof *d->ijt);
  memcpy(d->ijt, nodes, n * sizeof *d->ijt);
  d->nijt = n;
  return 0;
}

long h_domain_get_dbn_window_offset(h_domain *d)
{
  H_BEGIN;
  return need_dbn(d) ? -1 : d->window_offset;
}

/* The copy of x (named "T<j>.<rest>") in slice k. */
static h_node *at_slice(h_domain *d, h_node *x, size_t k)
{
  char name[1024];
  snprintf(name, sizeof name, "T%zu.%s", k, strchr(x->name, '.') + 1);
  return dom_find(d, name);
}

/* The discrete chance nodes of slice 1 (with its clones); per clone a prior, per node a marginal. */
typedef struct { int n; h_node **s; double **pri, **out; } slice1;

static int pos(slice1 *s, h_node *x)
{
  for (int i = 0; i < s->n; i++) if (s->s[i] == x) return i;
  return -1;
}

static void s1_open(h_domain *d, slice1 *s)
{
  s->s = h_alloc((d->nnodes + 1) * sizeof *s->s); s->n = 0;
  for (int i = 0; i < d->nnodes; i++) {
    h_node *x = d->nodes[i];
    if (x->slice == 1 && x->category == H_CAT_CHANCE && node_is_discrete(x)) s->s[s->n++] = x;
  }
  s->pri = h_alloc((s->n + 1) * sizeof *s->pri); s->out = h_alloc((s->n + 1) * sizeof *s->out);
  for (int i = 0; i < s->n; i++) {
    s->out[i] = h_alloc(s->s[i]->nstates * sizeof **s->out);
    if (s->s[i]->temporal_master) s->pri[i] = h_alloc(s->s[i]->nstates * sizeof **s->pri);
  }
}

static void s1_close(slice1 *s)
{
  for (int i = 0; i < s->n; i++) { free(s->pri[i]); free(s->out[i]); }
  free(s->pri); free(s->out); free(s->s);
}

/* One step: the marginals (out) of slice 1's nodes, the clones taking the priors pri, no evidence. */
static void s1_step(slice1 *s)
{
  int n = s->n, i, j, *st = h_alloc((n + 1) * sizeof *st);
  for (i = 0; i < n; i++) memset(s->out[i], 0, s->s[i]->nstates * sizeof **s->out);
  for (;;) {
    double p = 1;
    for (i = 0; i < n && p; i++) {
      h_node *x = s->s[i];
      if (s->pri[i]) { p *= s->pri[i][st[i]]; continue; }
      size_t r = 0;
      for (j = 0; j < x->table->n; j++) {
        int q = pos(s, x->table->nodes[j]);
        r = r * x->table->nodes[j]->nstates + (q < 0 ? 0 : st[q]);
      }
      p *= x->table->data[r];
    }
    if (p) for (i = 0; i < n; i++) s->out[i][st[i]] += p;
    for (i = n - 1; i >= 0 && ++st[i] == s->s[i]->nstates; i--) st[i] = 0;
    if (i < 0) break;
  }
  free(st);
}

/* Moves the clones' priors one step on: each takes its master's marginal from the last step. */
static void s1_advance(slice1 *s)
{
  for (int i = 0; i < s->n; i++) {
    if (!s->pri[i]) continue;
    double *o = s->out[pos(s, s->s[i]->temporal_master)], z = 0;
    for (int k = 0; k < s->s[i]->nstates; k++) z += o[k];
    for (int k = 0; k < s->s[i]->nstates; k++) s->pri[i][k] = z > 0 ? o[k] / z : 0;
  }
}

/* The clones' priors set to their masters' beliefs in slice j (beyond the window: pushed on). */
static void s1_interface(h_domain *d, slice1 *s, size_t j)
{
  size_t k = j < d->nslices ? j : d->nslices;
  for (int i = 0; i < s->n; i++)
    if (s->pri[i])
      memcpy(s->pri[i], at_slice(d, s->s[i]->temporal_master, k)->belief,
             s->s[i]->nstates * sizeof **s->pri);
  for (; k < j; k++) { s1_step(s); s1_advance(s); }
}

static int run(h_domain *d) { return dom_run(d, H_EQ_SUM, H_MODE_NORMAL); }

static void no_finding(h_node *x)
{
  if (x->finding) for (int k = 0; k < x->nstates; k++) x->finding[k] = 1;
}

int h_domain_move_dbn_window(h_domain *d, size_t delta)
{
  H_BEGIN;
  if (need_dbn(d) || dom_need_compiled(d) || run(d)) return h_errcode;
  if (!delta) return 0;
  /* the clones' new priors come from the findings of the slices moved out only */
  double **keep = h_alloc((d->nnodes + 1) * sizeof *keep);
  for (int i = 0; i < d->nnodes; i++) {
    h_node *x = d->nodes[i];
    if (x->slice <= (int)delta || !x->finding) continue;
    keep[i] = h_alloc(x->nstates * sizeof **keep);
    memcpy(keep[i], x->finding, x->nstates * sizeof **keep);
    no_finding(x);
  }
  run(d);  /* cannot fail: a part of the findings the run above took */
  slice1 s;
  s1_open(d, &s);
  s1_interface(d, &s, delta);
  for (int i = 0; i < d->nnodes; i++) {
    if (keep[i]) memcpy(d->nodes[i]->finding, keep[i], d->nodes[i]->nstates * sizeof **keep);
    free(keep[i]);
  }
  free(keep);
  for (int i = 0; i < s.n; i++) {
    h_table *t = s.s[i]->table;
    if (!s.pri[i]) continue;
    for (size_t r = 0; r < t->size; r++) t->data[r] = s.pri[i][r % s.s[i]->nstates];
  }
  s1_close(&s);
  /* slices in increasing order: slice k reads slice k + delta, not yet overwritten */
  for (size_t k = 1; k <= d->nslices; k++)
    for (int i = 0; i < d->nnodes; i++) {
      h_node *x = d->nodes[i], *y;
      if (x->slice != (int)k || !x->finding) continue;
      if (x->temporal_master || k + delta > d->nslices || !(y = at_slice(d, x, k + delta)))
        no_finding(x);
      else memcpy(x->finding, y->finding, x->nstates * sizeof *x->finding);
    }
  d->window_offset += delta;
  dom_invalidate(d);
  return run(d);
}

int h_domain_initialize_dbn_window(h_domain *d)
{
  H_BEGIN;
  if (need_dbn(d) || need_class(d)) return h_errcode;
  for (int i = 0; i < d->nnodes; i++) {
    h_node *x = d->nodes[i];
    no_finding(x);
    if (x->class_node) copy_table(x, x->class_node);
  }
  d->window_offset = 0;
  dom_invalidate(d);
  return d->compiled ? run(d) : 0;
}

int h_domain_compute_dbn_predictions(h_domain *d, size_t n)
{
  H_BEGIN;
  if (need_dbn(d) || dom_need_compiled(d) || run(d)) return h_errcode;
  slice1 s;
  s1_open(d, &s);
  s1_interface(d, &s, d->nslices);
  for (int i = 0; i < s.n; i++)
    for (size_t k = 1; !s.pri[i] && k <= d->nslices; k++) {
      h_node *y = at_slice(d, s.s[i], k);
      y->predicted = realloc(y->predicted, (n * y->nstates + 1) * sizeof *y->predicted);
      y->npredicted = n;
    }
  for (size_t t = 0; t < n; t++) {
    s1_step(&s);
    for (int i = 0; i < s.n; i++)
      for (size_t k = 1; !s.pri[i] && k <= d->nslices; k++)
        memcpy(at_slice(d, s.s[i], k)->predicted + t * s.s[i]->nstates, s.out[i],
               s.s[i]->nstates * sizeof **s.out);
    s1_advance(&s);
  }
  s1_close(&s);
  return 0;
}

double h_node_get_predicted_belief(h_node *x, size_t state, size_t time)
{
  H_BEGIN;
  if (!x || !x->predicted || time >= x->npredicted || state >= (size_t)x->nstates)
    return h_fail_d(H_ERR_USAGE);
  return x->predicted[time * x->nstates + state];
}

/* ---- class tables ---- */

/* acc[i]: family counts of d->nodes[i] when it is a discrete chance copy of a class node. */
static double **acc_new(h_domain *d)
{
  double **a = h_alloc((d->nnodes + 1) * sizeof *a);
  for (int i = 0; i < d->nnodes; i++) {
    h_node *x = d->nodes[i];
    if (x->class_node && x->category == H_CAT_CHANCE && x->disc_index >= 0 && x->table &&
        x->class_node->table && x->class_node->table->size == x->table->size)
      a[i] = h_alloc(x->table->size * sizeof **a);
  }
  return a;
}

static void acc_free(h_domain *d, double **a)
{
  for (int i = 0; i < d->nnodes; i++) free(a[i]);
  free(a);
}

/* Adds w times the posterior family distributions of the last propagation. */
static void acc_add(h_domain *d, double **a, double w)
{
  for (size_t c = 0; c < d->jsize; c++) {
    double p = d->post[c] * w / d->pe;
    if (p) for (int i = 0; i < d->nnodes; i++) if (a[i]) a[i][node_row(d->nodes[i], c)] += p;
  }
}

typedef void (*update_fn)(h_node *cn, const double *cnt, double arg);

/* Pools the counts of the copies of each class node and updates the class node by fn. */
static void pool(h_domain *d, double **a, update_fn fn, double arg)
{
  for (int i = 0; i < d->nnodes; i++) {
    h_node *cn = a[i] ? d->nodes[i]->class_node : NULL;
    int j, seen = 0;
    for (j = 0; j < i && cn && !seen; j++) seen = a[j] && d->nodes[j]->class_node == cn;
    if (!cn || seen) continue;
    double *cnt = h_alloc(cn->table->size * sizeof *cnt);
    for (j = i; j < d->nnodes; j++)
      if (a[j] && d->nodes[j]->class_node == cn)
        for (size_t r = 0; r < cn->table->size; r++) cnt[r] += a[j][r];
    fn(cn, cnt, arg);
    free(cnt);
  }
}

static void upd_ml(h_node *cn, const double *cnt, double arg)
{
  int ns = cn->nstates;
  for (size_t r = 0; r < cn->table->size; r += ns) {
    double z = 0;
    for (int k = 0; k < ns; k++) z += cnt[r + k];
    if (z > 0) for (int k = 0; k < ns; k++) cn->table->data[r + k] = cnt[r + k] / z;
  }
}

static void upd_fractional(h_node *cn, const double *cnt, double arg)
{
  int ns = cn->nstates;
  if (!cn->experience) return;
  for (size_t r = 0; r < cn->table->size; r += ns) {
    double *e = cn->experience->data + r / ns, *t = cn->table->data + r;
    double old = *e * (cn->fading ? cn->fading->data[r / ns] : 1), z = old;  /* faded, as Domain.Adapt */
    for (int k = 0; k < ns; k++) z += cnt[r + k];
    if (z > 0) for (int k = 0; k < ns; k++) t[k] = (old * t[k] + cnt[r + k]) / z;
    *e = z;
  }
}

static void upd_online(h_node *cn, const double *cnt, double alpha)
{
  int ns = cn->nstates;
  for (size_t r = 0; r < cn->table->size; r += ns) {
    double z = 0;
    for (int k = 0; k < ns; k++) z += cnt[r + k];
    if (z > 0)
      for (int k = 0; k < ns; k++)
        cn->table->data[r + k] = (1 - alpha) * cn->table->data[r + k] + alpha * cnt[r + k] / z;
  }
}

static int adapt(h_domain *d, update_fn fn, double arg)
{
  if (need_class(d)) return h_errcode;
  if (dom_need_compiled(d) || run(d)) return h_errcode;  /* the posterior of the current evidence */
  double **a = acc_new(d);
  acc_add(d, a, 1);
  pool(d, a, fn, arg);
  acc_free(d, a);
  return 0;
}

int h_domain_adapt_class_tables_using_fractional_update(h_domain *d)
{
  H_BEGIN;
  return adapt(d, upd_fractional, 0);
}

int h_domain_adapt_class_tables_using_online_em(h_domain *d, double alpha)
{
  H_BEGIN;
  if (!(alpha >= 0 && alpha <= 1)) return h_fail(H_ERR_USAGE);
  return adapt(d, upd_online, alpha);
}

/* EM over the domain's cases with each class node's table shared by all its copies. */
int h_domain_learn_class_tables(h_domain *d)
{
  H_BEGIN;
  if (need_class(d) || !d->ncases) return h_fail(H_ERR_USAGE);
  if (dom_need_compiled(d)) return h_errcode;
  int n = d->nnodes, i, k;
  double **save = h_alloc((n + 1) * sizeof *save), **a = acc_new(d), ll = 0, old = 0;
  for (i = 0; i < n; i++)
    if (d->nodes[i]->finding) {
      save[i] = h_alloc(d->nodes[i]->nstates * sizeof **save);
      memcpy(save[i], d->nodes[i]->finding, d->nodes[i]->nstates * sizeof **save);
    }
  size_t it, max = d->max_em ? d->max_em : 1000;
  for (it = 0; it < max; it++) {
    for (i = 0; i < n; i++) if (a[i]) memset(a[i], 0, d->nodes[i]->table->size * sizeof **a);
    ll = 0;
    for (size_t c = 0; c < d->ncases; c++) {
      double w = d->case_count ? d->case_count[c] : 1;
      for (i = 0; i < n; i++) {
        h_node *x = d->nodes[i];
        int st = x->case_state && c < x->ncase_alloc ? x->case_state[c] : -1;
        if (x->finding) for (k = 0; k < x->nstates; k++) x->finding[k] = st < 0 || st == k;
      }
      if (run(d) || !(d->pe > 0)) { H_BEGIN; continue; }
      ll += w * log(d->pe);
      acc_add(d, a, w);
    }
    pool(d, a, upd_ml, 0);
    for (i = 0; i < n; i++) if (a[i]) copy_table(d->nodes[i], d->nodes[i]->class_node);
    dom_invalidate(d);
    if (it > 0 && !(ll - old > d->ll_tolerance)) break;  /* absolute tolerance, as in learn.c */
    old = ll;
  }
  for (i = 0; i < n; i++)
    if (save[i]) memcpy(d->nodes[i]->finding, save[i], d->nodes[i]->nstates * sizeof **save);
  for (i = 0; i < n; i++) free(save[i]);
  free(save); acc_free(d, a);
  d->loglik = ll;
  dom_invalidate(d);
  return 0;
}
