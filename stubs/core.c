/* Part of the stand-in for the native inference engine HAPI wraps (see engine.h).
 * Covers: errors, memory, domains and nodes, tables, back pointers, compile (cycle check, greedy
 * triangulation per method), the joint table, propagation by enumeration (sum and max), findings,
 * beliefs, P(e), status queries, d-separation and the random generator.
 * Left plain: the junction tree is one clique over all discrete chance, decision and function
 * nodes; fast retraction behaves as normal mode; continuous evidence is not handled here. */
#include "engine.h"
#include <stdlib.h>
#include <string.h>
#include <math.h>

/* ---------- errors ---------- */
__thread int h_errcode;
int h_fail(int code) { h_errcode = code; return code; }
void *h_fail_null(int code) { h_errcode = code; return NULL; }
double h_fail_d(int code) { h_errcode = code; return -1; }

static const char *err_names[49] = {
  "none", "usage", "io", "no_memory", "cg_limids_not_supported", "twice", "invalid_name",
  "cyclic_network", "cyclic_functional_dependency", "functional_dependency", "size_too_large",
  "fast_retraction", "rounding", "bad_kb_password", "bad_kb_version", "bad_kb_type", "bad_kb_format",
  "not_compiled", "invalid_probability_potential", "chain_graph", "enumeration", "no_equilibrium",
  "low_density", "zero_variance", "inconsistency_or_underflow", "overflow", "cg_evidence_incorporated",
  "normalization", "compressed", "table_too_large", "invalid_evidence", "case_state_too_large",
  "no_value", "parse", "invalid_expression", "syntax", "division_by_zero", "inappropriate_arguments",
  "computation_failed", "insufficient_state_range", "invalid_state_values",
  "cyclic_instance_hierarchy", "illegal_binding", "locale", "invalid_license", "expired_license",
  "demo", "error" };
static const char *err_desc[49] = {
  "No error.", "Invalid use of an engine call, for example a bad argument.", "An I/O error occurred.",
  "Out of memory.", "CG LIMIDs are not supported.", "An operation that cannot be repeated was issued twice.",
  "A name is invalid or not present.", "The network contains a directed cycle.",
  "The functional dependency graph contains a directed cycle.", "A functional dependency is wrong.",
  "The table being constructed is too large.", "Evidence could not be incorporated by fast retraction.",
  "The arithmetic is not stable during compilation.", "Wrong password for the knowledge base.",
  "The knowledge base is from another release.", "The knowledge base holds an unknown type.",
  "The knowledge base has an invalid format.", "The network is not compiled.",
  "The probabilities and potentials are inconsistent.", "The network has a chain graph structure.",
  "A node has too many states to enumerate.", "No equilibrium can be determined.",
  "The density of a CG distribution is too small.", "A variance is zero.",
  "Inference failed: inconsistent potentials or underflow.", "Inference failed: overflow.",
  "The call does not support propagated CG evidence.", "Normalization failed.",
  "The domain is compressed.", "The table is too large.", "The evidence is impossible (probability zero).",
  "A case state is out of range.", "A node has no value.", "The text could not be parsed.",
  "The expression is invalid.", "The expression has a syntax error.", "Division by zero.",
  "The arguments are inappropriate.", "The computation failed.", "The state range is insufficient.",
  "The state values are invalid.", "The instance hierarchy is cyclic.", "A binding is illegal.",
  "The locale is unsupported.", "The license is invalid.", "The license has expired.",
  "A demo limit was reached.", "An error occurred." };
static char err_full[49][64];

int h_error_code(void) { return h_errcode; }
const char *h_error_name(int e) {
  if (e < 0 || e > 48) e = 48;
  if (!err_full[e][0]) snprintf(err_full[e], 64, "h_error_%s", err_names[e]);
  return err_full[e];
}
const char *h_error_description(int e) { return err_desc[e < 0 || e > 48 ? 48 : e]; }
void hcs_free(void *s) { free(s); }

/* ---------- memory and strings ---------- */
void *h_alloc(size_t n) {
  void *p = calloc(1, n ? n : 1);
  if (!p) abort();
  return p;
}
char *h_strdup(const char *s) {
  if (!s) return NULL;
  char *r = h_alloc(strlen(s) + 1);
  return strcpy(r, s);
}
static void *h_grow(void *p, size_t n) {
  p = realloc(p, n ? n : 1);
  if (!p) abort();
  return p;
}
void bp_init(h_bp *bp) { bp->index = -1; bp->cb = NULL; }
void bp_release(h_bp *bp) {
  int i = bp->index;
  h_delete_cb cb = bp->cb;
  bp_init(bp);
  if (i != -1 && cb) cb(i);
}

/* ---------- tables ---------- */
static void tbl_shape(h_table *t, int n, h_node **nodes, int ncont, h_node **cont) {
  free(t->nodes); free(t->cont); free(t->data); free(t->mean); free(t->cov); free(t->list);
  t->list = NULL;
  t->n = n; t->nodes = h_alloc(sizeof(h_node *) * (n + 1));
  if (n) memcpy(t->nodes, nodes, sizeof(h_node *) * n);
  t->ncont = ncont; t->cont = h_alloc(sizeof(h_node *) * (ncont + 1));
  if (ncont) memcpy(t->cont, cont, sizeof(h_node *) * ncont);
  t->size = 1;
  for (int i = 0; i < n; i++) t->size *= nodes[i]->nstates;
  t->data = h_alloc(sizeof(double) * t->size);
  t->mean = ncont ? h_alloc(sizeof(double) * t->size * ncont) : NULL;
  t->cov = ncont ? h_alloc(sizeof(double) * t->size * ncont * ncont) : NULL;
}
h_table *tbl_new(h_domain *d, int n, h_node **nodes, int ncont, h_node **cont) {
  h_table *t = h_alloc(sizeof *t);
  bp_init(&t->bp);
  t->dom = d;
  tbl_shape(t, n, nodes, ncont, cont);
  return t;
}
void tbl_free(h_table *t) {
  if (!t) return;
  bp_release(&t->bp);
  free(t->nodes); free(t->cont); free(t->data); free(t->mean); free(t->cov); free(t->list);
  free(t);
}
size_t tbl_index(h_table *t, const size_t *cfg) {
  size_t ix = 0;
  for (int i = 0; i < t->n; i++) ix = ix * t->nodes[i]->nstates + cfg[i];
  return ix;
}
void tbl_config(h_table *t, size_t index, size_t *cfg) {
  for (int i = t->n - 1; i >= 0; i--) {
    cfg[i] = index % t->nodes[i]->nstates;
    index /= t->nodes[i]->nstates;
  }
}

/* ---------- networks and nodes ---------- */
h_domain *dom_new(int is_class) {
  h_domain *d = h_alloc(sizeof *d);
  bp_init(&d->bp); bp_init(&d->jt_bp);
  d->is_class = is_class;
  d->tm = H_TM_BEST_GREEDY;
  d->equilibrium = H_EQ_NONE; d->mode = H_MODE_NORMAL;
  d->rng = 0x2545F4914F6CDD1DULL;
  d->max_em = 0; d->ll_tolerance = 1e-4; d->significance = 0.05;
  return d;
}

void dom_uncompile(h_domain *d) {
  if (d->compiled) bp_release(&d->jt_bp);
  d->compiled = 0; d->triangulated = 0; d->propagated = 0;
  d->equilibrium = H_EQ_NONE;
  free(d->joint); free(d->post); free(d->jstride); free(d->order);
  d->joint = d->post = NULL; d->jstride = NULL; d->order = NULL; d->norder = 0; d->jsize = 0;
}

static void node_release(h_node *n) {
  tbl_free(n->table); tbl_free(n->experience); tbl_free(n->fading);
  bp_release(&n->bp);
  free(n->name); free(n->label);
  for (int i = 0; i < n->nstates; i++) free(n->states[i]);
  free(n->states); free(n->values); free(n->parents);
  free(n->finding); free(n->prop_finding); free(n->belief); free(n->state_eu);
  free(n->case_state); free(n->predicted);
  for (int i = 0; i < n->nbind; i++) { free(n->bind_input[i]); free(n->bind_node[i]); }
  free(n->bind_input); free(n->bind_node); free(n->temporal_master_name);
  free(n);
}

void dom_free(h_domain *d) {
  for (int i = 0; i < d->nnodes; i++) node_release(d->nodes[i]);
  for (int i = 0; i < d->ntables; i++) tbl_free(d->tables[i]);
  bp_release(&d->jt_bp);
  bp_release(&d->bp);
  free(d->nodes); free(d->tables); free(d->list); free(d->order); free(d->initial_order);
  free(d->disc); free(d->joint); free(d->post); free(d->jstride); free(d->name);
  free(d->case_count); free(d->map_cfg); free(d->map_prob);
  for (int i = 0; i < d->nsens_out; i++) free(d->sens_sets ? d->sens_sets[i] : NULL);
  free(d->sens_sets); free(d->sens_out); free(d->sens_state);
  for (size_t i = 0; i < d->nexpl; i++) free(d->expl[i]);
  free(d->expl); free(d->expl_score); free(d->ijt);
  free(d);
}

h_node *dom_find(h_domain *d, const char *name) {
  for (int i = 0; name && i < d->nnodes; i++)
    if (d->nodes[i]->name && !strcmp(d->nodes[i]->name, name)) return d->nodes[i];
  return NULL;
}

int node_is_discrete(h_node *n) { return n->kind == H_KIND_DISCRETE; }
int node_in_joint(h_node *n) {
  return node_is_discrete(n) && (n->category == H_CAT_CHANCE || n->category == H_CAT_DECISION ||
                                 n->category == H_CAT_FUNCTION);
}
static int node_has_table(h_node *n) {
  return n->category == H_CAT_UTILITY || (n->category != H_CAT_INSTANCE && n->kind >= 0);
}

/* Table over (discrete parents..., node); experience and fading tables follow the parent shape. */
void node_rebuild_table(h_node *n) {
  if (!node_has_table(n)) return;
  h_node **dims = h_alloc(sizeof(h_node *) * (n->npar + 1));
  int k = 0;
  for (int i = 0; i < n->npar; i++)
    if (node_is_discrete(n->parents[i])) dims[k++] = n->parents[i];
  int disc = node_is_discrete(n) && n->category != H_CAT_UTILITY;
  if (disc) dims[k++] = n;
  int cont = n->kind == H_KIND_CONTINUOUS;
  if (!n->table) n->table = tbl_new(n->dom, k, dims, cont, &n);
  else tbl_shape(n->table, k, dims, cont, &n);
  n->table->owner = n;
  h_table *t = n->table;
  for (size_t i = 0; i < t->size; i++) {
    t->data[i] = disc ? 1.0 / n->nstates : 0;
    if (cont) t->cov[i] = 1;
  }
  int np = disc ? k - 1 : k;
  if (n->experience) {
    tbl_shape(n->experience, np, dims, 0, NULL);
    n->experience->owner = n;
  }
  if (n->fading) {
    tbl_shape(n->fading, np, dims, 0, NULL);
    n->fading->owner = n;
    for (size_t i = 0; i < n->fading->size; i++) n->fading->data[i] = 1;
  }
  free(dims);
}

__attribute__((weak)) void dom_compute_utilities(h_domain *d) { (void)d; }
__attribute__((weak)) void node_cases_resize(h_node *n, size_t ncases) { (void)n; (void)ncases; }

static void node_alloc_states(h_node *n, int k) {
  int old = n->nstates;
  for (int i = k; i < old; i++) free(n->states[i]);
  n->states = h_grow(n->states, sizeof(char *) * (k + 1));
  n->values = h_grow(n->values, sizeof(double) * (k + 1));
  for (int i = old; i < k; i++) { n->states[i] = NULL; n->values[i] = i; }
  free(n->finding); free(n->prop_finding); free(n->belief); free(n->state_eu);
  n->finding = h_alloc(sizeof(double) * (k + 1));
  n->prop_finding = h_alloc(sizeof(double) * (k + 1));
  n->belief = h_alloc(sizeof(double) * (k + 1));
  n->state_eu = h_alloc(sizeof(double) * (k + 1));
  for (int i = 0; i < k; i++) n->finding[i] = n->prop_finding[i] = 1;
  n->nstates = k;
}

h_node *node_new(h_domain *d, int category, int kind, int subtype) {
  h_node *n = h_alloc(sizeof *n);
  bp_init(&n->bp);
  n->dom = d; n->category = category; n->kind = kind; n->subtype = subtype;
  n->disc_index = -1;
  char buf[32];
  for (int i = d->nnodes + 1;; i++) {
    snprintf(buf, sizeof buf, "%c%d", category == H_CAT_DECISION ? 'D' : category == H_CAT_UTILITY ? 'U' :
             category == H_CAT_INSTANCE ? 'I' : 'C', i);
    if (!dom_find(d, buf)) break;
  }
  n->name = h_strdup(buf);
  node_alloc_states(n, kind == H_KIND_DISCRETE && category != H_CAT_UTILITY ? 2 : 0);
  d->nodes = h_grow(d->nodes, sizeof(h_node *) * (d->nnodes + 1));
  d->nodes[d->nnodes++] = n;
  node_rebuild_table(n);
  node_cases_resize(n, d->ncases);
  dom_uncompile(d);
  return n;
}

static int node_parent_pos(h_node *n, h_node *p) {
  for (int i = 0; i < n->npar; i++) if (n->parents[i] == p) return i;
  return -1;
}

void node_free(h_node *n) {
  h_domain *d = n->dom;
  dom_uncompile(d);
  for (int i = 0; i < d->nnodes; i++) {
    h_node *c = d->nodes[i];
    int k = node_parent_pos(c, n);
    if (k < 0) continue;
    memmove(c->parents + k, c->parents + k + 1, sizeof(h_node *) * (c->npar - k - 1));
    c->npar--;
    node_rebuild_table(c);
  }
  int j = 0;
  for (int i = 0; i < d->nnodes; i++) if (d->nodes[i] != n) d->nodes[j++] = d->nodes[i];
  d->nnodes = j;
  j = 0;
  for (int i = 0; i < d->ninitial; i++)
    if (d->initial_order[i] != n) d->initial_order[j++] = d->initial_order[i];
  d->ninitial = j;
  node_release(n);
}

int node_set_states(h_node *n, int nstates) {
  if (!node_is_discrete(n) || n->category == H_CAT_UTILITY || nstates < 1) return h_fail(H_ERR_USAGE);
  dom_uncompile(n->dom);
  node_alloc_states(n, nstates);
  node_rebuild_table(n);
  for (int i = 0; i < n->dom->nnodes; i++)
    if (node_parent_pos(n->dom->nodes[i], n) >= 0) node_rebuild_table(n->dom->nodes[i]);
  return 0;
}

int node_add_parent(h_node *n, h_node *p) {
  if (p == n || p->dom != n->dom || node_parent_pos(n, p) >= 0) return h_fail(H_ERR_USAGE);
  dom_uncompile(n->dom);
  n->parents = h_grow(n->parents, sizeof(h_node *) * (n->npar + 1));
  n->parents[n->npar++] = p;
  node_rebuild_table(n);
  return 0;
}

void **list_out(h_domain *d, h_node **nodes, int n) {
  d->list = h_grow(d->list, sizeof(void *) * (n + 1));
  if (n) memcpy(d->list, nodes, sizeof(void *) * n);
  d->list[n] = NULL;
  return d->list;
}
/* *out gets a heap copy (caller frees). */
int list_in(void **list, h_node ***out) {
  int n = 0;
  while (list && list[n]) n++;
  if (out) {
    *out = h_alloc(sizeof(h_node *) * (n + 1));
    if (n) memcpy(*out, list, sizeof(void *) * n);
  }
  return n;
}

/* ---------- inference ---------- */
int dom_need_compiled(h_domain *d) { return d && d->compiled ? 0 : h_fail(H_ERR_USAGE); }

int cfg_state(h_domain *d, size_t cfg, int di) {
  return (int)((cfg / d->jstride[di]) % d->disc[di]->nstates);
}

static size_t row_over(h_node **nodes, int n, h_domain *d, size_t cfg) {
  size_t r = 0;
  for (int i = 0; i < n; i++) {
    if (!node_is_discrete(nodes[i])) continue;
    int di = nodes[i]->disc_index;
    r = r * nodes[i]->nstates + (di >= 0 ? cfg_state(d, cfg, di) : 0);
  }
  return r;
}
size_t node_row(h_node *n, size_t cfg) { return row_over(n->table->nodes, n->table->n, n->dom, cfg); }
size_t node_parent_row(h_node *n, size_t cfg) { return row_over(n->parents, n->npar, n->dom, cfg); }
double node_table_entry(h_node *n, size_t cfg) { return n->table->data[node_row(n, cfg)]; }

void node_cg_moments(h_node *c, size_t cfg, double *mean, double *var) {
  size_t r = node_parent_row(c, cfg);
  *mean = c->table->mean[r];
  *var = c->table->cov[r];
}

int dom_build_joint(h_domain *d) {
  free(d->disc); free(d->jstride); free(d->joint); free(d->post);
  d->disc = h_alloc(sizeof(h_node *) * (d->nnodes + 1));
  d->ndisc = 0;
  for (int i = 0; i < d->nnodes; i++) {
    h_node *n = d->nodes[i];
    n->disc_index = node_in_joint(n) ? d->ndisc : -1;
    if (n->disc_index >= 0) d->disc[d->ndisc++] = n;
  }
  d->jstride = h_alloc(sizeof(size_t) * (d->ndisc + 1));
  size_t s = 1;
  for (int i = d->ndisc - 1; i >= 0; i--) {
    d->jstride[i] = s;
    if (s > ((size_t)1 << 26) / d->disc[i]->nstates) {
      d->joint = d->post = NULL; d->jsize = 0;
      return h_fail(H_ERR_TABLE_TOO_LARGE);
    }
    s *= d->disc[i]->nstates;
  }
  d->jsize = s;
  d->approx_constant = 0; d->compressed = 0;  /* a fresh joint is exact and uncompressed */
  d->joint = h_alloc(sizeof(double) * s);
  d->post = h_alloc(sizeof(double) * s);
  for (size_t c = 0; c < s; c++) {
    double p = 1;
    for (int i = 0; i < d->ndisc && p != 0; i++) p *= node_table_entry(d->disc[i], c);
    d->joint[c] = d->post[c] = p;
  }
  return 0;
}

void dom_post_marginal(h_domain *d, int n, h_node **nodes, double *out) {
  size_t size = 1;
  for (int i = 0; i < n; i++) size *= nodes[i]->nstates;
  int mx = d->equilibrium == H_EQ_MAX;
  double tot = 0;
  memset(out, 0, sizeof(double) * size);
  for (size_t c = 0; c < d->jsize; c++) {
    size_t r = row_over(nodes, n, d, c);
    double p = d->post[c];
    if (mx) { if (p > out[r]) out[r] = p; if (p > tot) tot = p; }
    else { out[r] += p; tot += p; }
  }
  if (tot > 0) for (size_t r = 0; r < size; r++) out[r] /= tot;
}

static int dom_run_with(h_domain *d, int eq, int mode, int use_findings) {
  if (dom_need_compiled(d)) return h_errcode;
  double *post = h_alloc(sizeof(double) * (d->jsize + 1)), sum = 0, mx = 0;
  for (size_t c = 0; c < d->jsize; c++) {
    double p = d->joint[c];
    for (int i = 0; use_findings && i < d->ndisc && p != 0; i++)
      p *= d->disc[i]->finding[cfg_state(d, c, i)];
    post[c] = p; sum += p;
    if (p > mx) mx = p;
  }
  if (!(sum > 0)) { free(post); return h_fail(H_ERR_INVALID_EVIDENCE); }
  free(d->post);
  d->post = post;
  d->pe = eq == H_EQ_MAX ? mx : sum;
  d->equilibrium = eq; d->mode = mode;
  for (int i = 0; i < d->ndisc; i++) dom_post_marginal(d, 1, &d->disc[i], d->disc[i]->belief);
  for (int i = 0; i < d->nnodes; i++) {
    h_node *n = d->nodes[i];
    for (int s = 0; s < n->nstates; s++) n->prop_finding[s] = use_findings ? n->finding[s] : 1;
  }
  d->propagated = 1; d->tables_changed = 0;
  dom_compute_utilities(d);
  return 0;
}
int dom_run(h_domain *d, int equilibrium, int mode) { return dom_run_with(d, equilibrium, mode, 1); }

void dom_invalidate(h_domain *d) {
  if (d->compiled) dom_build_joint(d);
  d->tables_changed = 1;
}

/* Reachability (active trails) from src given hard evidence; soft evidence only opens colliders. */
int dom_dsep(h_domain *d, int nsrc, h_node **src, int nhard, h_node **hard, int nsoft, h_node **soft,
             int *connected) {
  int N = d->nnodes;
  int *idx_hard = h_alloc(sizeof(int) * (N + 1)), *anc = h_alloc(sizeof(int) * (N + 1));
  int *seen = h_alloc(sizeof(int) * 2 * (N + 1)), *stack = h_alloc(sizeof(int) * 4 * (N + 1) * (N + 1));
  for (int i = 0; i < N; i++) connected[i] = 0;
#define POS(nd) ({ int _p = -1; for (int _i = 0; _i < N; _i++) if (d->nodes[_i] == (nd)) _p = _i; _p; })
  int top = 0;
  for (int i = 0; i < nhard; i++) { int p = POS(hard[i]); if (p >= 0) idx_hard[p] = anc[p] = 1; }
  for (int i = 0; i < nsoft; i++) { int p = POS(soft[i]); if (p >= 0) anc[p] = 1; }
  for (int changed = 1; changed;) {   /* close anc under parents */
    changed = 0;
    for (int i = 0; i < N; i++) if (anc[i])
      for (int k = 0; k < d->nodes[i]->npar; k++) {
        int p = POS(d->nodes[i]->parents[k]);
        if (p >= 0 && !anc[p]) anc[p] = changed = 1;
      }
  }
  for (int i = 0; i < nsrc; i++) { int p = POS(src[i]); if (p >= 0) { stack[top++] = p; stack[top++] = 0; } }
  while (top) {
    int up = stack[--top] == 0, y = stack[--top];
    if (seen[2 * y + up]) continue;
    seen[2 * y + up] = 1;
    if (!idx_hard[y]) connected[y] = 1;
    h_node *n = d->nodes[y];
    int to_par = up ? !idx_hard[y] : anc[y], to_ch = !idx_hard[y];
    if (to_par)
      for (int k = 0; k < n->npar; k++) { int p = POS(n->parents[k]); if (p >= 0) { stack[top++] = p; stack[top++] = 0; } }
    if (to_ch)
      for (int c = 0; c < N; c++)
        if (node_parent_pos(d->nodes[c], n) >= 0) { stack[top++] = c; stack[top++] = 1; }
  }
#undef POS
  free(idx_hard); free(anc); free(seen); free(stack);
  return 0;
}

static unsigned long long rng_next(h_domain *d) {
  unsigned long long z = (d->rng += 0x9E3779B97F4A7C15ULL);
  z = (z ^ (z >> 30)) * 0xBF58476D1CE4E5B9ULL;
  z = (z ^ (z >> 27)) * 0x94D049BB133111EBULL;
  return z ^ (z >> 31);
}
double rng_uniform(h_domain *d) { return (rng_next(d) >> 11) * (1.0 / 9007199254740992.0); }
double rng_normal(h_domain *d) {
  double u1 = 1.0 - rng_uniform(d), u2 = rng_uniform(d);
  return sqrt(-2 * log(u1)) * cos(2 * M_PI * u2);
}

/* ---------- triangulation ---------- */
static int tri_member(h_node *n) {
  return n->category == H_CAT_CHANCE || node_in_joint(n);
}
static double nweight(h_node *n) { return n->kind == H_KIND_DISCRETE ? n->nstates : 1; }

/* Greedy elimination on the moral graph; returns the total clique weight, order into out. */
static double tri_greedy(h_domain *d, int tm, h_node **v, int m, h_node **out) {
  char *adj = h_alloc((size_t)m * m + 1), *gone = h_alloc(m + 1);
  for (int i = 0; i < m; i++) {
    int par[256], np = 0;
    for (int k = 0; k < v[i]->npar; k++)
      for (int j = 0; j < m; j++) if (v[j] == v[i]->parents[k] && np < 256) par[np++] = j;
    for (int a = 0; a < np; a++) {
      adj[i * m + par[a]] = adj[par[a] * m + i] = 1;
      for (int b = 0; b < np; b++) if (a != b) adj[par[a] * m + par[b]] = 1;
    }
  }
  double total = 0;
  for (int step = 0; step < m; step++) {
    int best = -1; double bestc = 0, bestw = 0;
    for (int x = 0; x < m; x++) {
      if (gone[x]) continue;
      double size = 1, w = nweight(v[x]), fs = 0, fw = 0;
      for (int a = 0; a < m; a++) {
        if (gone[a] || a == x || !adj[x * m + a]) continue;
        size++; w *= nweight(v[a]);
        for (int b = a + 1; b < m; b++)
          if (!gone[b] && b != x && adj[x * m + b] && !adj[a * m + b]) { fs++; fw += nweight(v[a]) * nweight(v[b]); }
      }
      double c = tm == H_TM_CLIQUE_SIZE ? size : tm == H_TM_FILL_IN_SIZE ? fs : tm == H_TM_FILL_IN_WEIGHT ? fw : w;
      if (best < 0 || c < bestc) { best = x; bestc = c; bestw = w; }
    }
    for (int a = 0; a < m; a++)
      for (int b = 0; b < m; b++)
        if (a != b && adj[best * m + a] && adj[best * m + b] && !gone[a] && !gone[b]) adj[a * m + b] = 1;
    gone[best] = 1; out[step] = v[best]; total += bestw;
  }
  free(adj); free(gone);
  return total;
}

static int tri_set_order(h_domain *d, h_node **order, int n) {
  int m = 0;
  for (int i = 0; i < d->nnodes; i++) m += tri_member(d->nodes[i]);
  if (n != m) return h_fail(H_ERR_USAGE);
  for (int i = 0; i < n; i++) {
    if (!order[i] || order[i]->dom != d || !tri_member(order[i])) return h_fail(H_ERR_USAGE);
    for (int j = 0; j < i; j++) if (order[j] == order[i]) return h_fail(H_ERR_USAGE);
  }
  dom_uncompile(d);
  d->order = h_alloc(sizeof(h_node *) * (n + 1));
  if (n) memcpy(d->order, order, sizeof(h_node *) * n);
  d->norder = n; d->triangulated = 1;
  return 0;
}

static int dom_triangulate(h_domain *d, int tm) {
  if (tm < H_TM_CLIQUE_SIZE || tm > H_TM_BEST_GREEDY) return h_fail(H_ERR_USAGE);
  if (d->ninitial) return tri_set_order(d, d->initial_order, d->ninitial);
  h_node **v = h_alloc(sizeof(h_node *) * (d->nnodes + 1));
  h_node **best = h_alloc(sizeof(h_node *) * (d->nnodes + 1)), **cur = h_alloc(sizeof(h_node *) * (d->nnodes + 1));
  int m = 0;
  for (int i = 0; i < d->nnodes; i++) if (tri_member(d->nodes[i])) v[m++] = d->nodes[i];
  if (tm != H_TM_BEST_GREEDY) tri_greedy(d, tm, v, m, best);
  else {
    double bw = -1;
    for (int t = H_TM_CLIQUE_SIZE; t < H_TM_BEST_GREEDY; t++) {
      double w = tri_greedy(d, t, v, m, cur);
      if (bw < 0 || w < bw) { bw = w; memcpy(best, cur, sizeof(h_node *) * (m + 1)); }
    }
  }
  int r = tri_set_order(d, best, m);
  d->tm = tm;
  free(v); free(best); free(cur);
  return r;
}

static int dom_cyclic(h_domain *d) {
  int N = d->nnodes, *state = h_alloc(sizeof(int) * (N + 1)), left = N, cyc = 0;
  /* repeatedly remove nodes whose parents are all removed */
  for (int progress = 1; progress && left;) {
    progress = 0;
    for (int i = 0; i < N; i++) {
      if (state[i]) continue;
      int ok = 1;
      for (int k = 0; k < d->nodes[i]->npar && ok; k++)
        for (int j = 0; j < N; j++) if (d->nodes[j] == d->nodes[i]->parents[k] && !state[j]) ok = 0;
      if (ok) { state[i] = 1; left--; progress = 1; }
    }
  }
  cyc = left > 0;
  free(state);
  return cyc;
}

/* ---------- entry points: domains, back pointers, nodes ---------- */
h_domain *h_new_domain(void) { H_BEGIN; return dom_new(0); }
int h_domain_delete(h_domain *d) { H_BEGIN; if (!d) return h_fail(H_ERR_USAGE); dom_free(d); return 0; }
void h_network_set_backpointer(h_domain *d, int index, h_delete_cb cb) { H_BEGIN; d->bp.index = index; d->bp.cb = cb; }
int h_domain_get_backpointer(h_domain *d) { H_BEGIN; return d ? d->bp.index : -1; }
void h_node_set_backpointer(h_node *n, int index, h_delete_cb cb) { H_BEGIN; n->bp.index = index; n->bp.cb = cb; }
int h_node_get_backpointer(h_node *n) { H_BEGIN; return n ? n->bp.index : -1; }

h_node *_h_domain_new_node(h_domain *d, int category, int kind, int subtype, int is_output_clone) {
  H_BEGIN; (void)is_output_clone;
  if (!d || category < H_CAT_FUNCTION || category > H_CAT_UTILITY) return h_fail_null(H_ERR_USAGE);
  if (category == H_CAT_UTILITY) kind = H_KIND_OTHER;
  if (kind != H_KIND_DISCRETE && kind != H_KIND_CONTINUOUS && kind != H_KIND_OTHER) return h_fail_null(H_ERR_USAGE);
  if (subtype < H_SUB_LABEL || subtype >= H_SUB_ERROR) subtype = H_SUB_LABEL;
  return node_new(d, category, kind, subtype);
}

int _h_node_set_discrete_type(h_node *n, int category, int subtype) {
  H_BEGIN;
  if (!n || !node_is_discrete(n) || category < H_CAT_FUNCTION || category > H_CAT_DECISION ||
      subtype < H_SUB_LABEL || subtype >= H_SUB_ERROR) return h_fail(H_ERR_USAGE);
  n->subtype = subtype;
  if (n->category != category) { n->category = category; dom_uncompile(n->dom); node_rebuild_table(n); }
  return 0;
}

int h_node_get_category(h_node *n) { H_BEGIN; return n ? n->category : (h_fail(H_ERR_USAGE), H_CAT_ERROR); }
int h_node_get_kind(h_node *n) { H_BEGIN; return n ? n->kind : (h_fail(H_ERR_USAGE), H_KIND_ERROR); }
int h_node_get_subtype(h_node *n) { H_BEGIN; return n ? n->subtype : (h_fail(H_ERR_USAGE), H_SUB_ERROR); }
h_node *h_domain_get_node_by_name(h_domain *d, const char *name) {
  H_BEGIN;
  if (!d || !name) return h_fail_null(H_ERR_USAGE);
  return dom_find(d, name);
}

static int disc_ok(h_node *n) { return n && node_is_discrete(n) && n->category != H_CAT_UTILITY; }
static int state_ok(h_node *n, size_t s) { return disc_ok(n) && s < (size_t)n->nstates; }

long h_node_get_number_of_states(h_node *n) {
  H_BEGIN;
  return disc_ok(n) ? n->nstates : (h_fail(H_ERR_USAGE), -1);
}
int h_node_set_number_of_states(h_node *n, size_t k) {
  H_BEGIN;
  if (!disc_ok(n) || k < 1 || k > 1000000) return h_fail(H_ERR_USAGE);
  return node_set_states(n, (int)k);
}
const char *h_node_get_state_label(h_node *n, size_t s) {
  H_BEGIN;
  if (!state_ok(n, s)) return h_fail_null(H_ERR_USAGE);
  return n->states[s] ? n->states[s] : "";
}
int h_node_set_state_label(h_node *n, size_t s, const char *label) {
  H_BEGIN;
  if (!state_ok(n, s) || !label) return h_fail(H_ERR_USAGE);
  free(n->states[s]);
  n->states[s] = h_strdup(label);
  return 0;
}
long h_node_get_state_index_from_label(h_node *n, const char *label) {
  H_BEGIN;
  if (!disc_ok(n) || !label) return h_fail(H_ERR_USAGE), -1;
  for (int i = 0; i < n->nstates; i++)
    if (!strcmp(n->states[i] ? n->states[i] : "", label)) return i;
  return h_fail(H_ERR_USAGE), -1;
}

/* ---------- entry points: compile and triangulation ---------- */
int h_domain_compile(h_domain *d) {
  H_BEGIN;
  if (!d) return h_fail(H_ERR_USAGE);
  if (d->compiled) return 0;
  if (dom_cyclic(d)) return h_fail(H_ERR_CYCLIC);
  if (!d->triangulated && dom_triangulate(d, d->tm)) return h_errcode;
  if (dom_build_joint(d)) return h_errcode;
  d->compiled = 1;
  if (dom_run_with(d, H_EQ_SUM, H_MODE_NORMAL, 0)) { int e = h_errcode; dom_uncompile(d); return h_fail(e); }
  return 0;
}
int h_domain_uncompile(h_domain *d) { H_BEGIN; if (!d) return h_fail(H_ERR_USAGE); dom_uncompile(d); return 0; }
int h_domain_is_compiled(h_domain *d) { H_BEGIN; return d ? d->compiled : (h_fail(H_ERR_USAGE), -1); }
int h_domain_triangulate(h_domain *d, int tm) {
  H_BEGIN;
  if (!d) return h_fail(H_ERR_USAGE);
  if (dom_cyclic(d)) return h_fail(H_ERR_CYCLIC);
  return dom_triangulate(d, tm);
}
int h_domain_triangulate_with_order(h_domain *d, void **order) {
  H_BEGIN;
  if (!d || !order) return h_fail(H_ERR_USAGE);
  h_node **o; int n = list_in(order, &o);
  int r = tri_set_order(d, o, n);
  free(o);
  return r;
}
int h_domain_set_initial_triangulation(h_domain *d, void **order) {
  H_BEGIN;
  if (!d || !order) return h_fail(H_ERR_USAGE);
  h_node **o; int n = list_in(order, &o);
  for (int i = 0; i < n; i++) if (o[i]->dom != d || !tri_member(o[i])) { free(o); return h_fail(H_ERR_USAGE); }
  free(d->initial_order);
  d->initial_order = o; d->ninitial = n;
  return 0;
}
int h_domain_is_triangulated(h_domain *d) { H_BEGIN; return d ? d->triangulated : (h_fail(H_ERR_USAGE), -1); }
void **h_domain_get_elimination_order(h_domain *d) {
  H_BEGIN;
  if (!d || !d->triangulated) return h_fail_null(H_ERR_USAGE);
  return list_out(d, d->order, d->norder);
}

/* ---------- entry points: findings and propagation ---------- */
int h_node_enter_finding(h_node *n, size_t s, double f) {
  H_BEGIN;
  if (!state_ok(n, s) || !(f >= 0) || isinf(f)) return h_fail(H_ERR_USAGE);
  n->finding[s] = f;
  return 0;
}
int h_node_select_state(h_node *n, size_t s) {
  H_BEGIN;
  if (!state_ok(n, s)) return h_fail(H_ERR_USAGE);
  for (int i = 0; i < n->nstates; i++) n->finding[i] = i == (int)s;
  return 0;
}
int h_node_retract_findings(h_node *n) {
  H_BEGIN;
  if (!n) return h_fail(H_ERR_USAGE);
  for (int i = 0; i < n->nstates; i++) n->finding[i] = 1;
  return 0;
}
int h_domain_retract_findings(h_domain *d) {
  H_BEGIN;
  if (!d) return h_fail(H_ERR_USAGE);
  for (int i = 0; i < d->nnodes; i++)
    for (int s = 0; s < d->nodes[i]->nstates; s++) d->nodes[i]->finding[s] = 1;
  return 0;
}
double h_node_get_entered_finding(h_node *n, size_t s) {
  H_BEGIN;
  return state_ok(n, s) ? n->finding[s] : h_fail_d(H_ERR_USAGE);
}
double h_node_get_propagated_finding(h_node *n, size_t s) {
  H_BEGIN;
  if (!state_ok(n, s)) return h_fail_d(H_ERR_USAGE);
  if (dom_need_compiled(n->dom)) return -1;
  return n->prop_finding[s];
}
int h_domain_propagate(h_domain *d, int eq, int mode) {
  H_BEGIN;
  if (!d || (eq != H_EQ_SUM && eq != H_EQ_MAX) || (mode != H_MODE_NORMAL && mode != H_MODE_FAST))
    return h_fail(H_ERR_USAGE);
  return dom_run(d, eq, mode);
}
double h_node_get_belief(h_node *n, size_t s) {
  H_BEGIN;
  if (!n || dom_need_compiled(n->dom)) return h_fail_d(H_ERR_USAGE);
  if (!state_ok(n, s)) return h_fail_d(H_ERR_USAGE);
  return n->disc_index >= 0 ? n->belief[s] : 1.0 / n->nstates;
}
double h_domain_get_normalization_constant(h_domain *d) {
  H_BEGIN;
  return dom_need_compiled(d) ? -1 : d->pe;
}
double h_domain_get_log_normalization_constant(h_domain *d) {
  H_BEGIN;
  return dom_need_compiled(d) ? -1 : log(d->pe);  /* may be negative: failure shows in the error code */
}

static int findings_differ(h_domain *d) {
  for (int i = 0; i < d->nnodes; i++)
    for (int s = 0; s < d->nodes[i]->nstates; s++)
      if (d->nodes[i]->finding[s] != d->nodes[i]->prop_finding[s]) return 1;
  return 0;
}
static int likelihood_propagated(h_domain *d) {
  for (int i = 0; i < d->nnodes; i++)
    for (int s = 0; s < d->nodes[i]->nstates; s++) {
      double f = d->nodes[i]->prop_finding[s];
      if (f != 0 && f != 1) return 1;
    }
  return 0;
}
int h_domain_evidence_to_propagate(h_domain *d) {
  H_BEGIN;
  return dom_need_compiled(d) ? -1 : findings_differ(d);
}
int h_domain_evidence_is_propagated(h_domain *d) {
  H_BEGIN;
  return dom_need_compiled(d) ? -1 : d->propagated && !findings_differ(d);
}
int h_domain_likelihood_is_propagated(h_domain *d) {
  H_BEGIN;
  return dom_need_compiled(d) ? -1 : likelihood_propagated(d);
}
int h_domain_evidence_mode_is(h_domain *d, int mode) {
  H_BEGIN;
  return dom_need_compiled(d) ? -1 : d->mode == mode;
}
int h_domain_equilibrium_is(h_domain *d, int eq) {
  H_BEGIN;
  return dom_need_compiled(d) ? -1 : d->equilibrium == eq;
}
int h_domain_tables_to_propagate(h_domain *d) {
  H_BEGIN;
  return dom_need_compiled(d) ? -1 : d->tables_changed;
}
int h_domain_cg_evidence_is_propagated(h_domain *d) {
  H_BEGIN;
  return dom_need_compiled(d) ? -1 : d->propagated;  /* no continuous evidence pends in this subset */
}
int h_domain_initialize(h_domain *d) {
  H_BEGIN;
  if (dom_need_compiled(d)) return h_errcode;
  return dom_run_with(d, H_EQ_SUM, d->mode, 0);
}
int h_domain_reset_inference_engine(h_domain *d) {
  H_BEGIN;
  if (dom_need_compiled(d)) return h_errcode;
  if (dom_build_joint(d)) return h_errcode;
  return dom_run(d, d->equilibrium == H_EQ_MAX ? H_EQ_MAX : H_EQ_SUM, d->mode);
}
int h_domain_save_to_memory(h_domain *d) {
  H_BEGIN;
  return dom_need_compiled(d);  /* the compiled joint already stays in memory */
}
